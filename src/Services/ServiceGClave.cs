/*
 * Wraps the GClave API over an injected HttpClient. Each method sets the caller's bearer token and
 * then sends a GET. The JSON reply is turned into one PuestoActivacionDto or a list of
 * FormatoBajaDto.
 */
using ControlRH.Shared.Dto;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace ControlRH.Client.Services
{
    public class ServiceGClave : IServiceGClave
    {
        private readonly HttpClient _httpClient;

        public ServiceGClave(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<PuestoActivacionDto> BuscaGClaveAsync(int noEmpleado, string token)
        {
            // The token is written to the shared client's default headers, so it also goes with
            // any later request on this client until it is replaced.
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            // The employee number becomes the last path segment; a non-success status makes
            // GetFromJsonAsync throw instead of returning.
            return await _httpClient.GetFromJsonAsync<PuestoActivacionDto>($"api/GClave/BuscarGClave/{noEmpleado}");
        }

        public async Task<List<FormatoBajaDto>> ObtieneListaBajaAsync(string token)
        {
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return await _httpClient.GetFromJsonAsync<List<FormatoBajaDto>>("api/GClave/ObtieneListaBajaAync");
        }
    }
}
