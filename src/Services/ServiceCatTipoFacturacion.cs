/*
 * Fetches the billing-type catalog with one GET and returns the raw response unread; the bearer
 * token is written to the injected client's default headers and stays there for later calls.
 */
using System.Net.Http.Headers;

namespace ControlRH.Client.Services
{
    public class ServiceCatTipoFacturacion :IServiceCatTipoFacturacion
    {
        private readonly HttpClient _HttpClient;
        public ServiceCatTipoFacturacion(HttpClient httpClient)
        {
            _HttpClient = httpClient;
        }

        public async Task<HttpResponseMessage> getTipoFacturacionService(string Token)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.GetAsync("api/CatTipoFacturacion/getCatTipoFacturacion");
        }
    }
}
