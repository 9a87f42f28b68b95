/*
 * Fetches the PeriodoFacturacion catalog with one GET, first setting the caller's token as the
 * Bearer header on the injected HttpClient, and returns the raw response for the caller to check
 * and read.
 */
using ControlRH.Shared.Dto;
using System.Net.Http.Headers;

namespace ControlRH.Client.Services
{
    public class ServicePeriodoFacturacion : IServicePeriodoFacturacion
    {
        private readonly HttpClient _HttpClient;

        public ServicePeriodoFacturacion(HttpClient httpClient)
        {
            _HttpClient = httpClient;
        }

        #region SERVICE PERIODO FACTURACION
        public async Task<HttpResponseMessage> getPeriodoFacturacionService(string Token)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.GetAsync("api/PeriodoFacturacion/getCatPeriodoFacturacion");
        }
        #endregion
    }
}
