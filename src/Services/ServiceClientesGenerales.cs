/*
 * Lists the ClientesGenerales records and saves one of them, each call first setting the caller's
 * token as the Bearer header on the injected HttpClient. Both methods return the raw
 * HttpResponseMessage without checking its status.
 */
using ControlRH.Shared.Dto;
using System.Net.Http.Headers;
using System.Net.Http.Json;

namespace ControlRH.Client.Services
{
    public class ServiceClientesGenerales : IServiceClientesGenerales
    {
        private readonly HttpClient _HttpClient;

        public ServiceClientesGenerales(HttpClient httpClient)
        {
            _HttpClient = httpClient;
        }

        #region SERVICE CLIENTES GENERAL
        public async Task<HttpResponseMessage> getClientesGeneralesService(string Token)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.GetAsync("api/ClientesGenerales/getClientesGenerales");
        }

        /// <summary>
        /// One endpoint serves both insert and update; the client sends the same JSON request
        /// either way, so which one happens is settled on the server side.
        /// </summary>
        public async Task<HttpResponseMessage> updateOrCreateClienteGeneralService(string Token, CatClienteGeneralDto _clienteGen)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.PostAsJsonAsync("api/ClientesGenerales/updateClienteGeneral", _clienteGen);
        }
        #endregion
    }
}
