/*
 * Fetches the business units for a selected DivisionDto by posting that DTO as JSON, after setting
 * the caller's token as the Bearer header on the injected HttpClient. It returns the raw response
 * without checking its status.
 */
using ControlRH.Shared.Dto;
using System.Net.Http.Headers;
using System.Net.Http.Json;

namespace ControlRH.Client.Services
{
    public class ServiceUnidadNegocio : IServiceUnidadNegocio
    {


        private readonly HttpClient _HttpClient;

        public ServiceUnidadNegocio(HttpClient httpClient)
        {
            _HttpClient = httpClient;
        }


        #region SERVICE UNIDAD NEGOCIO ACTIVACION
        public async Task<HttpResponseMessage> getUnidadesNegocioService(string Token, DivisionDto selectedDivision)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.PostAsJsonAsync("api/UnidadNegocio/getCatUnidadesNegocios", selectedDivision);
        }
        #endregion
    }
}
