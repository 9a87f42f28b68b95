/*
 * Reads the cascading termination catalogs: first the termination types, then the motives under
 * one type id, then the sub-motives under one motive id. Each method sets a bearer token on the
 * injected HttpClient before its GET. That header stays on the client for every later request made
 * through it.
 */
using ControlRH.Shared.Dto;
using ControlRH.Shared.Tools;

using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Net.Http.Json;

namespace ControlRH.Client.Services
{
    public class ServiceCatTerminaciones : IServiceCatTerminaciones
    {
        private readonly HttpClient _httpClient;

        public ServiceCatTerminaciones(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<List<CatTipoTerminacionDto>> ObtieneListadoTipoTerminacion(string token)
        {
            // Assigning Authorization replaces any earlier value rather than adding one, so the
            // most recently passed token is used for every request on this client.
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            var data = await _httpClient.GetFromJsonAsync<Response>("api/CatTipoTerminacion/ObtieneListaTipoTerminacion");
            return JsonConvert.DeserializeObject<List<CatTipoTerminacionDto>>(data.Data.ToString());

        }

        public async Task<List<CatTerminacionMotivoDto>> ObtieneListaTerminacionMotivoPorId(int idTipoTerminacion, string token)
        {
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            // The id is placed in the route path, so type 3 requests
            // api/CatTerminacionMotivo/ObtieneListaTerminacionMotivoPorId/3.
            var data = await _httpClient.GetFromJsonAsync<Response>($"api/CatTerminacionMotivo/ObtieneListaTerminacionMotivoPorId/{idTipoTerminacion}");
            return JsonConvert.DeserializeObject<List<CatTerminacionMotivoDto>>(data.Data.ToString());
            
        }

        public async Task<List<CatTerminacionSubMotivoDto>> ObtieneListadoTerminacionSubMotivoPorId(int idMotivoTerminacion, string token)
        {
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            var data = await _httpClient.GetFromJsonAsync<Response>($"api/CatTerminacionSubMotivo/ObtieneListaTerminacionSubMotivoPorId/{idMotivoTerminacion}");
            // As in the other methods, Data is turned into text and parsed again by Newtonsoft
            // into the sub-motive DTOs.
            return JsonConvert.DeserializeObject<List<CatTerminacionSubMotivoDto>>(data.Data.ToString());
        }
    }
}
