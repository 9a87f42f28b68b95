/*
 * Fetches the CatTipoContrato catalog with one GET, first setting the caller's token as the Bearer
 * header on the injected HttpClient, and returns the raw response for the caller to read.
 */
using ControlRH.Shared.Dto;
using System.Net.Http.Headers;

namespace ControlRH.Client.Services
{
    public class ServiceTipoContrato : IServiceTipoContrato
    {
        private readonly HttpClient _HttpClient;

        public ServiceTipoContrato(HttpClient httpClient)
        {
            _HttpClient = httpClient;
        }

        #region SERVICE TIPO CONTRATO ACTIVACION
        public async Task<HttpResponseMessage> getTipoContratosService(string Token)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.GetAsync("api/CatTipoContrato/getCatTipoContratos");
        }
        #endregion
    }
}
