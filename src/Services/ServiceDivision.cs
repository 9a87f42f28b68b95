/*
 * Fetches the divisions for a selected ClienteDto by posting that DTO as JSON, after setting the
 * caller's token as the Bearer header on the injected HttpClient, and returns the raw response
 * unchecked.
 */
using ControlRH.Shared.Dto;
using System.Net.Http.Headers;
using System.Net.Http.Json;

namespace ControlRH.Client.Services
{
    public class ServiceDivision : IServiceDivision
    {

        private readonly HttpClient _HttpClient;

        public ServiceDivision(HttpClient httpClient)
        {
            _HttpClient = httpClient;
        }

        #region SERVICE DIVISION ACTIVACION
        public async Task<HttpResponseMessage> getDivisionesService(string Token, ClienteDto selectedClient)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.PostAsJsonAsync("api/Division/getCatDivisiones", selectedClient);
        }
        #endregion
    }
}
