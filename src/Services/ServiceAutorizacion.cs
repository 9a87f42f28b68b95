/*
 * Reads authorization data and posts authorize or reject decisions to the server, unwrapping each
 * reply from the shared Response envelope. No method here sets an Authorization header, so
 * requests carry only the injected HttpClient's existing default headers. When the envelope
 * reports Success, its Data field is turned into the typed result. Otherwise an Exception carrying
 * the server's Message is thrown.
 */
using System.Net.Http;
using System.Net.Http.Json;
using ControlRH.Shared.Dto;
using ControlRH.Shared.Dto.Autorizaciones;
using ControlRH.Shared.Tools;
using Newtonsoft.Json;

namespace ControlRH.Client.Services
{
    public class ServiceAutorizacion : IServiceAutorizacion
    {
        private readonly HttpClient _httpClient;
        private Response rslt = new();

        public ServiceAutorizacion(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }


        /// <summary>
        /// GetFromJsonAsync throws for a non-success HTTP status before the envelope is read; Data
        /// is converted to its string form and parsed with Newtonsoft into the list.
        /// </summary>
        public async Task<List<DatosActivacionAdminDto>> LeeDatos()
        {
            var obj = new List<DatosActivacionAdminDto>();
            var response = await _httpClient.GetFromJsonAsync<Response>("api/Autorizacion/ObtieneDatosAutoriza");

            if (response.Success)
                return JsonConvert.DeserializeObject<List<DatosActivacionAdminDto>>(response.Data.ToString());

            throw new Exception(response?.Message);
        }

        public async Task<List<DatosActivacionAdminDto>> LeeDatosDG(int IdUsuario)
        {
            var obj = new List<DatosActivacionAdminDto>();
            var response = await _httpClient.GetFromJsonAsync<Response>($"api/Autorizacion/DatosAutorizaDG/{IdUsuario}");

            if (response.Success)
                return JsonConvert.DeserializeObject<List<DatosActivacionAdminDto>>(response.Data.ToString());
            
            throw new Exception(response?.Message);
        }

        /// <summary>
        /// The body is parsed as a Response whatever the HTTP status, and bool.Parse accepts only
        /// True or False in any letter case, throwing FormatException for any other Data text.
        /// </summary>
        public async Task<bool> Autoriza(AutorizaAdminDto autoriza)
        {
            var response = await _httpClient.PostAsJsonAsync("api/Autorizacion/Autoriza", autoriza);
            
            var rslt = JsonConvert.DeserializeObject<Response>(await response.Content.ReadAsStringAsync());

            if (rslt.Success)
                return bool.Parse(rslt.Data.ToString());
            
            throw new Exception(rslt?.Message);
        }

        public async Task<bool> Rechaza(AutorizaAdminDto autoriza)
        {
            var response = await _httpClient.PostAsJsonAsync("api/Autorizacion/Rechaza", autoriza);

            var rslt = JsonConvert.DeserializeObject<Response>(await response.Content.ReadAsStringAsync());

            if (rslt.Success)
                return bool.Parse(rslt.Data.ToString());
            
            throw new Exception(rslt?.Message);
        }

        /// <summary>
        /// Unlike Autoriza and Rechaza, this reads Data as a JSON boolean literal through
        /// Newtonsoft instead of using bool.Parse.
        /// </summary>
        public async Task<bool> AutorizaDG(AutorizaAdminDto autoriza)
        {
            var response = await _httpClient.PostAsJsonAsync("api/Autorizacion/AutorizaDG", autoriza);

            var rslt = JsonConvert.DeserializeObject<Response>(await response.Content.ReadAsStringAsync());

            if (rslt.Success)
                return JsonConvert.DeserializeObject<bool>(rslt.Data.ToString());
            
            throw new Exception(rslt?.Message);
        }
    }
}
