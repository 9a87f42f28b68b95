/*
 * Sends the client's puesto-activación requests to the web API, one GET or POST per method. Every
 * method first puts a Bearer token on the injected HttpClient's default headers and then makes its
 * call. Because those headers belong to the shared client, each call replaces the token used by
 * any later request on that client. Only the employee lookup turns the JSON into a DTO. The other
 * methods return the raw HttpResponseMessage, and the caller must check its status and read its
 * body.
 */
using ControlRH.Shared.Dto;
using System.Net.Http.Headers;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Components.Forms;
using System.Security.Policy;

namespace ControlRH.Client.Services
{
    public class ServicePuestoActivacion : IServicePuestoActivacion
    {
        /// <summary>
        /// Injected client whose DefaultRequestHeaders.Authorization every method overwrites before
        /// it sends a request.
        /// </summary>
        private readonly HttpClient _httpClient;
        public ServicePuestoActivacion(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }
        public async Task<PuestoActivacionBajaDto> BuscaEmpleadoPuestoActivacionAsync(int noEmpleado, string token)
        {
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            // GetFromJsonAsync throws HttpRequestException on a non-success status instead of
            // returning null. A null result comes back only when the response body is JSON null.
            var empleado = await _httpClient.GetFromJsonAsync<PuestoActivacionBajaDto>($"api/PuestoActivacion/BuscaEmpleadoPuestoActivacion/{noEmpleado}");
          
            if (empleado != null)
            {
                return empleado;
            }
            return null;
        }

        public async Task<HttpResponseMessage> updatePuestoService(
            string Token,
            PuestoActivacionDto _puesto2Update
            )
        {
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            // Serializes the whole DTO as the JSON body and returns without inspecting the status
            // code.
            return await _httpClient.PostAsJsonAsync<PuestoActivacionDto>("api/PuestoActivacion/updatePuesto", _puesto2Update);
        }

        public async Task<HttpResponseMessage> getPersonalFromAltasService(
            string Token,
            PuestoActivacionDto _vacante2Cover
            )
        {
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);            
            // Only IdPuestoActivacion is taken from the DTO and appended to the path. For example,
            // an id of 15 requests api/PuestoActivacion/getPersonalFromAltas/15. A null DTO throws
            // NullReferenceException before any request is sent.
            return await _httpClient.GetAsync($"api/PuestoActivacion/getPersonalFromAltas/" + _vacante2Cover.IdPuestoActivacion.ToString());
        }

        public async Task<HttpResponseMessage> assignPersonalService(
            string Token,
            PuestoActivacionDto _person2Assign
            )
        {
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _httpClient.PostAsJsonAsync<PuestoActivacionDto>("api/PuestoActivacion/saveAssign", _person2Assign);
        }

        public async Task<HttpResponseMessage> closePositionService(
            string Token,
            PuestoActivacionDto _position2Close
            )
        {
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _httpClient.PostAsJsonAsync<PuestoActivacionDto>("api/PuestoActivacion/closePosition", _position2Close);
        }

        public async Task<HttpResponseMessage> getPersonalActivacion(
            string Token,
            int _IdActivacion
            )
        {
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            // The activation id goes in the route path, so 7 becomes
            // api/PuestoActivacion/getPersonalActivacion/7.
            return await _httpClient.GetAsync($"api/PuestoActivacion/getPersonalActivacion/" + _IdActivacion.ToString());
        }

        public async Task<HttpResponseMessage> getVacantesFromActivacion(
            string Token,
            int _IdActivacion
            )
        {
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _httpClient.GetAsync($"api/PuestoActivacion/getVacantesByIdAct/" + _IdActivacion.ToString());
        }

        public async Task<HttpResponseMessage> getPuestosVacantesInActivacion(
            string Token,
            int _IdActivacion
            )
        {
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            // Unlike every other method here, this one calls a route under api/Activacion rather
            // than api/PuestoActivacion.
            return await _httpClient.GetAsync($"api/Activacion/getPuestosVacantesInActivacion/" + _IdActivacion.ToString());
        }
    }
}
