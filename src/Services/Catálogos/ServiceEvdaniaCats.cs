/*
 * Fetches position levels with a bearer token and returns the raw HTTP response, leaving status
 * checks and parsing to the caller.
 */
using System.Net.Http.Headers;
using System.Text.Json;

namespace ControlRH.Client.Services.Catálogos
{
    public class ServiceEvdaniaCats : IServiceEvdaniaCats
    {
        private readonly HttpClient _HttpClient;

        public ServiceEvdaniaCats(HttpClient httpClient)
        {
            _HttpClient = httpClient;
        }
        public async Task<HttpResponseMessage> getNivelesPuestos(string Token)
        {
            // The header is set on the client instance, so this token stays on it for later
            // requests.
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.GetAsync("api/Evdania/obtenerNivelesPuestoEvdania");
        }
    }
}
