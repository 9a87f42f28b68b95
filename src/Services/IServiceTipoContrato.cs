/*
 * Declares a single call that takes a token and returns the raw, unparsed HttpResponseMessage.
 */
using ControlRH.Shared.Dto;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace ControlRH.Client.Services
{
    public interface IServiceTipoContrato
    {
        Task<HttpResponseMessage> getTipoContratosService(string Token);
    }
}
