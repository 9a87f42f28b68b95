/*
 * Fetches the client catalog with one GET to api/Cliente/getCatClientes, first setting the
 * caller's token as the Bearer header on the injected HttpClient, and returns the raw response
 * unchecked.
 */
using ControlRH.Shared.Dto;
using System.Net.Http.Headers;
using System.Net.Http.Json;

namespace ControlRH.Client.Services
{
    public class ServiceCliente : IServiceCliente
    {
        private readonly HttpClient _HttpClient;

        public ServiceCliente(HttpClient httpClient)
        {
            _HttpClient = httpClient;
        }

        #region SERVICE CLIENTES ACTIVACION
        public async Task<HttpResponseMessage> getClientesService(string Token)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.GetAsync("api/Cliente/getCatClientes");
        }
        #endregion
    }
}
