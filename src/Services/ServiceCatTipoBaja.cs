/*
 * Fetches the CatTipoBaja catalog from api/CatTipoBaja and unwraps the list from the Data member
 * of the Response envelope.
 */
using Blazored.LocalStorage;

using ControlRH.Shared.Dto;
using ControlRH.Shared.Tools;

using Newtonsoft.Json;

using System.Net.Http.Json;

namespace ControlRH.Client.Services
{
    public class ServiceCatTipoBaja : IServiceCatTipoBaja
    {

        private readonly HttpClient _httpClient;
        public ServiceCatTipoBaja(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<List<CatTipoBajaDto>> ObtieneTiposBaja()
        {

            // No token is attached here, so the request carries only the default headers the
            // injected HttpClient already has.
            var data = await _httpClient.GetFromJsonAsync<Response>("api/CatTipoBaja");
            return JsonConvert.DeserializeObject<List<CatTipoBajaDto>>(data.Data.ToString())!;
        }

    }
}
