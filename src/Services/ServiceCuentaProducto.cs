/*
 * Queries the CuentaProducto records for a chosen CatCuentaGeneralDto and saves one record. Each
 * call first sets the caller's token as the Bearer header on the injected HttpClient, then posts
 * its DTO as JSON. Each returns the raw response with its status unchecked.
 */
using ControlRH.Shared.Dto;
using System.Net.Http.Headers;
using System.Net.Http.Json;

namespace ControlRH.Client.Services
{
    public class ServiceCuentaProducto : IServiceCuentaProducto
    {
        private readonly HttpClient _HttpClient;

        public ServiceCuentaProducto(HttpClient httpClient)
        {
            _HttpClient = httpClient;
        }

        #region SERVICE CUENTAS POR PRODUCTO
        public async Task<HttpResponseMessage> getCuentasProductosService(string Token, CatCuentaGeneralDto selectedCuentaGeneral)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.PostAsJsonAsync("api/CuentaProducto/getCuentasProducto", selectedCuentaGeneral);
        }

        /// <summary>
        /// Posts the same CatCuentaGeneralDto as the plain query, only to the Admin route; the
        /// client adds nothing else, so any difference in the results comes from the server.
        /// </summary>
        public async Task<HttpResponseMessage> getCuentasProductosAdminService(string Token, CatCuentaGeneralDto selectedCuentaGeneral)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.PostAsJsonAsync("api/CuentaProducto/getCuentasProductoAdmin", selectedCuentaGeneral);
        }

        public async Task<HttpResponseMessage> updateOrCreateCuentaProductoService(string Token, CuentaProductoDto _cuentaProd)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.PostAsJsonAsync("api/CuentaProducto/updateCuentaProducto", _cuentaProd);
        }
        #endregion
    }
}
