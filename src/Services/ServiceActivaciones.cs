/*
 * Wraps the activation endpoints of the server API, plus the region, state, locality and holiday
 * catalogs used with them, one HTTP call per method. Every method first puts the caller's token
 * into the injected HttpClient's default Authorization header as a Bearer value. It then sends a
 * GET or a JSON-body POST and hands back the raw HttpResponseMessage without checking its status
 * or reading its content. Because the header lives on the client instance, it stays set for later
 * requests made through that same instance until the next call overwrites it. The state query
 * takes a RegionDto and the locality query takes an EstadoDto, so a caller walks region, then
 * state, then locality in that order.
 */
using ControlRH.Shared.Dto;
using Microsoft.AspNetCore.Components.Forms;
using System.Net.Http.Headers;
using System.Net.Http.Json;

namespace ControlRH.Client.Services
{
    public class ServiceActivaciones : IServiceActivaciones
    {
        private readonly HttpClient _HttpClient;

        public ServiceActivaciones(HttpClient httpClient)
        {
            _HttpClient = httpClient;
        }

        #region SERVICIOS ACTIVACIONES
        /// <summary>
        /// Create, edit, additional, cancel and init all post the same ActivacionDto shape as JSON
        /// and differ only in the endpoint, so what each operation changes is settled by the
        /// server.
        /// </summary>
        public async Task<HttpResponseMessage> createActivacionService(string Token, ActivacionDto _activacion)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.PostAsJsonAsync("api/Activacion/createActivacion", _activacion);
        }

        public async Task<HttpResponseMessage> getActivacionesService(string Token)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.GetAsync("api/Activacion/getActivaciones");
        }

        /// <summary>
        /// The integer id is formatted into the path, so id 42 requests
        /// api/Activacion/getDetallesActivacion/42.
        /// </summary>
        public async Task<HttpResponseMessage> getDetallesActivacion(string Token, int _IdActivacion)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.GetAsync($"api/Activacion/getDetallesActivacion/{_IdActivacion}");
        }

        public async Task<HttpResponseMessage> editActivacionService(string Token, ActivacionDto _activacion)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.PostAsJsonAsync("api/Activacion/editActivacion", _activacion);
        }

        public async Task<HttpResponseMessage> createAditionalActivacionService(string Token, ActivacionDto _activacion)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.PostAsJsonAsync("api/Activacion/createAditionalActivacion", _activacion);
        }

        public async Task<HttpResponseMessage> cancelActivacionService(string Token, ActivacionDto _activacion)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.PostAsJsonAsync("api/Activacion/cancelActivacion", _activacion);
        }

        public async Task<HttpResponseMessage> initActivacionService(string Token, ActivacionDto _activacion)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.PostAsJsonAsync("api/Activacion/initActivacion", _activacion);
        }

        /// <summary>
        /// The key is concatenated into the path without escaping, so it must already be a valid
        /// single path segment; a value containing '/' or '?' would reach a different route or add
        /// a query string.
        /// </summary>
        public async Task<HttpResponseMessage> getConsecutivoGClave(string Token, string _GClave)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.GetAsync("api/Activacion/getConsecutivo/" + _GClave);
        }

        /// <summary>
        /// The day ids arrive as one preformatted string and are appended unescaped, so their
        /// separator format must match what the server route parses.
        /// </summary>
        public async Task<HttpResponseMessage> getWeekDays(string Token, string _idsDays)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.GetAsync("api/Activacion/getWeekDays/" + _idsDays);
        }

        public async Task<HttpResponseMessage> getRegionesService(string Token)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.GetAsync("api/Activacion/getCatRegiones");
        }

        public async Task<HttpResponseMessage> getEstadosService(string Token, RegionDto selectedRegion)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.PostAsJsonAsync("api/Activacion/getCatEstados", selectedRegion);
        }

        public async Task<HttpResponseMessage> getLocalidadesService(string Token, EstadoDto selectedEstado)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.PostAsJsonAsync("api/Activacion/getCatLocalidades", selectedEstado);
        }

        public async Task<HttpResponseMessage> getDiasFestivosService(string Token)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.GetAsync("api/Activacion/getDiasFestivos");
        }
        #endregion
    }
}
