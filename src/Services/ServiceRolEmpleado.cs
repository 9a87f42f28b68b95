/*
 * Reads and saves employee roles through the RolEmpleado API. The list read unwraps a Response
 * envelope and parses its Data with Newtonsoft. The save posts the DTO and reports whether the
 * reply signals success.
 */
using ControlRH.Shared.Dto;
using ControlRH.Shared.Tools;
using Microsoft.AspNetCore.Components.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace ControlRH.Client.Services
{
    public class ServiceRolEmpleado : IServiceRolEmpleado
    {
        private readonly HttpClient _httpClient;

        public ServiceRolEmpleado(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<List<UsuarioRolDto>> ObtieneListsRolEmpleadoAsync()
        {
            var result = await _httpClient.GetFromJsonAsync<Response>("api/RolEmpleado/ObtieneListaRolEmpleado");
            if (result != null)
            {
                // Data is turned into its string form and parsed again by Newtonsoft into the role
                // list.
                return JsonConvert.DeserializeObject<List<UsuarioRolDto>>(result.Data.ToString());
            } 
            // Null comes back when the body deserializes to a null envelope.
            return null;
        }

        public async Task<bool> GuardaNuevoRolEmpleadoAsync(RolEmpleadoDto rolEmpleadoDto)
        {
            // A null DTO returns false without sending any request.
            if(rolEmpleadoDto != null) 
            {
                var response = await _httpClient.PostAsJsonAsync("api/RolEmpleado/GuardaNuevoRolEmpleado", rolEmpleadoDto);
                if (!response.IsSuccessStatusCode)
                    return false;
                // The body must hold a JSON object, otherwise JObject.Parse throws.
                JObject JsonRes = JObject.Parse(await response.Content.ReadAsStringAsync());
                // True only when the reply has a "success" field equal to true; an error status, a
                // missing field or false gives false.
                if (JsonRes.GetValue("success")?.ToObject<bool>() == true)
                {
                    return true;
                } 
                return false;
            }
            return false;
        }
    }
}
