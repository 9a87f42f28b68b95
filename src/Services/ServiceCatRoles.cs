/*
 * Fetches the list of roles from the CatRolesPO endpoint and unwraps it from the Data member of a
 * Response envelope.
 */
using Blazored.LocalStorage;

using ControlRH.Shared.Dto;
using ControlRH.Shared.Tools;

using Newtonsoft.Json;
using System.Net.Http.Json;

namespace ControlRH.Client.Services
{
    public class ServiceCatRoles : IServiceCatRoles
    {
        private readonly HttpClient _httpClient;
        public ServiceCatRoles(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<List<CatRolesPODto>> ObtieneListaCatRolesAsync()
        {
            // GetFromJsonAsync throws HttpRequestException on a non-success status, so a failure
            // reaches the caller as an exception rather than as an empty list.
            var data = await _httpClient.GetFromJsonAsync<Response>("api/CatRolesPO/ObtieneListaCatRoles");
            return JsonConvert.DeserializeObject<List<CatRolesPODto>>(data.Data.ToString());
        }
    }
}
