/*
 * Looks up an employee and submits single or bulk removal requests, and on success hands the Excel
 * report returned by the server to the browser as a download. Both submit methods set the Bearer
 * token and post JSON, and they parse a Response envelope only for a success status. Each then
 * imports DescargaExcel.js and calls its saveExcelFile with a generated name and the Data text.
 * They return true only when that whole path completes. A null input, a failing status or an
 * unsuccessful envelope yields false, while network or JavaScript errors propagate as exceptions.
 */
using ControlRH.Shared.Dto;
using ControlRH.Shared.Tools;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Net;
using System.Net.Http.Json;

namespace ControlRH.Client.Services
{
    public class ServiceSolicitudBaja : IServiceSolicitudBaja
    {
        private readonly HttpClient _httpClient;
        private readonly IJSRuntime _jSRuntime;

        public ServiceSolicitudBaja(HttpClient httpClient, IJSRuntime jSRuntime)
        {
            _httpClient = httpClient;
            _jSRuntime = jSRuntime;
        }

        /// <summary>
        /// GetFromJsonAsync throws HttpRequestException for a non-success status instead of
        /// returning a value.
        /// </summary>
        public async Task<AltumDto> BuscaEmpleadoAsync(int idEmpleado, string token)
        {
            _httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
            return await _httpClient.GetFromJsonAsync<AltumDto>($"api/SolicitudBaja/BuscaEmpleado/{idEmpleado}");
        }

        public async Task<bool> GuardaNuevaBajaAsync(FormatoBajaDto? formatoBajaDto, string token)
        {
            var success = false;

            _httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
            // A null DTO skips the request and the method returns false, although the header has
            // already been set on the client.
            if (formatoBajaDto is not null)
            {
                Response rslt = null;
                var response = await _httpClient.PostAsJsonAsync("api/SolicitudBaja/GuardaNuevaBaja", formatoBajaDto);
                if (response.IsSuccessStatusCode)
                    rslt = Newtonsoft.Json.JsonConvert.DeserializeObject<Response>(await response.Content.ReadAsStringAsync());

                if (rslt is not null && rslt.Success)
                {
                    // The number and the current date go into the file name. The date is formatted
                    // with underscores, for example 05_03_2024.
                    var nombreArchivo = $"ReporteBaja_{formatoBajaDto.NumeroEmpleado.ToString()}_{DateTime.Now.ToString("dd_MM_yyyy")}.xlsx";
                    
                    // await using disposes the imported module reference when this block ends,
                    // after the download call has finished.
                    await using var modulo = await _jSRuntime.InvokeAsync<IJSObjectReference>("import", "./scripts/DescargaExcel.js");
                    await modulo.InvokeVoidAsync("saveExcelFile", nombreArchivo, rslt.Data.ToString());
                    success = true;
                }
            }

            if (success)
                return true;
            
            return false;
        }

        public async Task<bool> RealizaBajaMasivaAsync(List<PuestoActivacionDto>? obj, string token)
        {
            var success = false;

            _httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
            if (obj is not null)
            {
                Response rslt = null;
                var response = await _httpClient.PostAsJsonAsync("api/SolicitudBaja/RealizaBajaMasivas", obj);
                if (response.IsSuccessStatusCode)
                    rslt = Newtonsoft.Json.JsonConvert.DeserializeObject<Response>(await response.Content.ReadAsStringAsync());

                if (rslt is not null && rslt.Success)
                {
                    // The bulk file name carries only the date, so two bulk reports saved on the
                    // same day get the same name.
                    var nombreArchivo = $"ReporteBajasMasivas_{DateTime.Now.ToString("dd_MM_yyyy")}.xlsx";

                    await using var modulo = await _jSRuntime.InvokeAsync<IJSObjectReference>("import", "./scripts/DescargaExcel.js");
                    await modulo.InvokeVoidAsync("saveExcelFile", nombreArchivo, rslt.Data.ToString());
                    success = true;
                }
            }

            if (success)
                return true;

            return false;
        }
    }
}
