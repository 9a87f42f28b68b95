/*
 * Fetches the activation dashboard data with one GET to api/DashboardPO/getDashActivaciones, first
 * setting the caller's token as the Bearer header on the injected HttpClient, and returns the raw
 * response unchecked.
 */
using ControlRH.Shared.Dto;
using System.Net.Http.Headers;
using System.Net.Http.Json;

namespace ControlRH.Client.Services
{
    public class ServiceDashboard : IServiceDashboard
    {
        private readonly HttpClient _HttpClient;

        public ServiceDashboard(HttpClient httpClient)
        {
            _HttpClient = httpClient;
        }

        #region SERVICE DASHBOARD PUESTO DE OPERACION
        public async Task<HttpResponseMessage> getDashboardActivacionesService(string Token)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.GetAsync("api/DashboardPO/getDashActivaciones");
        }
        #endregion
    }
}
