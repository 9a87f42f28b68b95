/*
 * Declares one token-based lookup of paying companies that returns the raw HTTP response unparsed.
 */
using System.Net.Http;

namespace ControlRH.Client.Services;

public interface IServiceEmpresaPago
{
    Task<HttpResponseMessage> getEmpresasService(string Token);
}
