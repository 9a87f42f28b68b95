/*
 * Queries the CuentasGenerales records belonging to a chosen CatClienteGeneralDto and saves one
 * record. Each call first sets the caller's token as the Bearer header on the injected HttpClient,
 * then posts its DTO as the JSON body. Each returns the raw response with its status unchecked.
 */
using ControlRH.Shared.Dto;
using System.Net.Http.Headers;
using System.Net.Http.Json;

namespace ControlRH.Client.Services
{
    //SERVICIO PARA CONSULTAR CUENTAS GENERALES
    public class ServiceCuentasGenerales : IServiceCuentasGenerales
    {
        private readonly HttpClient _HttpClient;

        public ServiceCuentasGenerales(HttpClient httpClient)
        {
            _HttpClient = httpClient;
        }

        #region SERVICE CUENTAS GENERALES

        public async Task<HttpResponseMessage> getCuentasGeneralesService(string Token, CatClienteGeneralDto selectedClientGen)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.PostAsJsonAsync("api/CuentasGenerales/getCuentasGenerales", selectedClientGen);
        }

        /// <summary>
        /// Sends the same selected client DTO as the plain query, only to the Admin route, so any
        /// difference in what comes back is decided by the server.
        /// </summary>
        public async Task<HttpResponseMessage> getCuentasGeneralesAdminService(string Token, CatClienteGeneralDto selectedClientGen)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.PostAsJsonAsync("api/CuentasGenerales/getCuentasGeneralesAdmin", selectedClientGen);
        }

        public async Task<HttpResponseMessage> updateOrCreateCuentaGeneralService(string Token, CatCuentaGeneralDto _cuentaGen)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.PostAsJsonAsync("api/CuentasGenerales/updateCuentaGeneral", _cuentaGen);
        }
        #endregion
    }
}
