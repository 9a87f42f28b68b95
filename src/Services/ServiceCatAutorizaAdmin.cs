/*
 * Wraps two GET calls to the CatAutorizaAdmin API, one for general-direction authorizers and one
 * for payroll authorizers. Each returns the raw response, so the caller checks the status and
 * reads the body.
 */
using ControlRH.Shared.Dto;
using System.Net.Http.Headers;
using System.Net.Http.Json;

namespace ControlRH.Client.Services
{


    public class ServiceCatAutorizaAdmin :IServiceCatAutorizaAdmin
    {
        private readonly HttpClient _HttpClient;

        public ServiceCatAutorizaAdmin(HttpClient httpClient)
        {
            _HttpClient = httpClient;
        }

        public async Task<HttpResponseMessage> getAutorizadoresDGService(string Token)
        {
            // The token is set on the shared client's default headers, so it stays on every later
            // request this HttpClient sends.
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.GetAsync("api/CatAutorizaAdmin/obtenerAutorizadoresDirecionGeneral");
        }

        public async Task<HttpResponseMessage> getAutorizadoresNomService(string Token)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.GetAsync("api/CatAutorizaAdmin/obtenerAutorizadoresNomina");
        }
    }
   
}
