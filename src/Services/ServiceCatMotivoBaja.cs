/*
 * Fetches the CatMotivoBaja catalog from api/CatMotivoBaja and unwraps the list from the Data
 * member of the Response envelope that the endpoint returns.
 */
using Blazored.LocalStorage;

using ControlRH.Shared.Dto;
using ControlRH.Shared.Tools;

using Newtonsoft.Json;
using System.Net.Http.Json;

namespace ControlRH.Client.Services
{
    public class ServiceCatMotivoBaja : IServiceCatMotivoBaja
    {
        private readonly HttpClient _httpClient;
        public ServiceCatMotivoBaja(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<List<CatMotivoBajaDto>> ObtieneMotivosBaja()
        {

            var data = await _httpClient.GetFromJsonAsync<Response>("api/CatMotivoBaja");
            // Data is rendered to text with ToString and parsed again by Newtonsoft into the DTO
            // list. The ! only silences nullability warnings and does not stop a null result.
            return JsonConvert.DeserializeObject<List<CatMotivoBajaDto>>(data.Data.ToString())!;
        }
    }
}
