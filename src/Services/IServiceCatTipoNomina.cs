/*
 * Declares one token-based TipoNomina lookup that returns the raw HTTP response for the caller.
 */
using System.Net.Http;

namespace ControlRH.Client.Services;

public interface IServiceCatTipoNomina
{
    Task<HttpResponseMessage> getTipoNominaService(string Token);
}
