/*
 * Fetches the CatTipoPosicion catalog with one GET, first setting the caller's token as the Bearer
 * header on the injected HttpClient, and returns the raw response unchecked for the caller to
 * read.
 */
using ControlRH.Shared.Dto;
using System.Net.Http.Headers;

namespace ControlRH.Client.Services
{
    public class ServiceCatTipoPosicion : IServiceCatTipoPosicion
    {

        private readonly HttpClient _HttpClient;

        public ServiceCatTipoPosicion(HttpClient httpClient)
        {
            _HttpClient = httpClient;
        }

        #region SERVICE TIPO  POSICION ACTIVACION
        public async Task<HttpResponseMessage> getTipoPosicionService(string Token)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.GetAsync("api/CatTipoPosicion/getCatTipoPosicion");
        }
        #endregion
    }
}
