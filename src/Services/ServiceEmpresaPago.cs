/*
 * Fetches the EmpresaPago catalog with one GET, first setting the caller's token as the Bearer
 * header on the injected HttpClient, and returns the raw response for the caller to check.
 */
using ControlRH.Shared.Dto;
using System.Net.Http.Headers;

namespace ControlRH.Client.Services
{
    public class ServiceEmpresaPago : IServiceEmpresaPago
    {

        private readonly HttpClient _HttpClient;

        public ServiceEmpresaPago(HttpClient httpClient)
        {
            _HttpClient = httpClient;
        }

        #region SERVICE EMPRESA PAGO ACTIVACION
        public async Task<HttpResponseMessage> getEmpresasService(string Token)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.GetAsync("api/EmpresaPago/getCatEmpresas");
        }
        #endregion
    }
}
