/*
 * Fetches the CatTipoNomina catalog with one GET, first setting the caller's token as the Bearer
 * header on the injected HttpClient, and returns the raw response for the caller to check and
 * read.
 */
using ControlRH.Shared.Dto;
using System.Net.Http.Headers;

namespace ControlRH.Client.Services
{
    public class ServiceCatTipoNomina : IServiceCatTipoNomina
    {
        private readonly HttpClient _HttpClient;

        public ServiceCatTipoNomina(HttpClient httpClient)
        {
            _HttpClient = httpClient;
        }

        #region SERVICE TIPO NOMINA
        public async Task<HttpResponseMessage> getTipoNominaService(string Token)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.GetAsync("api/CatTipoNomina/getCatTipoNomina");
        }
        #endregion
    }
}
