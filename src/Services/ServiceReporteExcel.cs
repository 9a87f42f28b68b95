/*
 * Asks the server for Excel reports and passes the returned Data text to saveExcelFile in
 * ./scripts/DescargaExcel.js, with a file name built from an id and the local date. The envelope
 * is parsed only for success status codes. Nothing is saved unless Success is true, so failures
 * end silently, without an exception. The bearer token is placed on the client's default headers
 * first.
 */
using ControlRH.Shared.Dto;
using ControlRH.Shared.Tools;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using System.Net.Http.Json;

namespace ControlRH.Client.Services
{
    public class ServiceReporteExcel : IServiceReporteExcel
    {
        HttpClient _httpClient;
        private readonly IJSRuntime _jSRuntime;

        public ServiceReporteExcel(HttpClient httpClient, IJSRuntime jSRuntime)
        {
            _httpClient = httpClient;
            _jSRuntime = jSRuntime;
        }
        /// <summary>
        /// An employee number of 0 sends no request, although the token has already been set on the
        /// client.
        /// </summary>
        public async Task GeneraExcelBajas(int noEmpleado,string token)
        {
            _httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
            if (noEmpleado != 0)
            {
                Response? rslt = null;
                var result = await _httpClient.GetAsync($"api/SolicitudBaja/GeneraExcelBajas/{noEmpleado}");
                if (result.IsSuccessStatusCode)
                {
                    rslt = JsonConvert.DeserializeObject<Response>(await result.Content.ReadAsStringAsync());
                }
                if (rslt is not null && rslt.Success)
                {
                    // The date comes from the local clock as day_month_year, so employee 123 gives
                    // ReporteBaja_123_dd_MM_yyyy.xlsx with those parts filled in.
                    var nombreArchivo = "ReporteBaja_" + noEmpleado + "_" + DateTime.Now.ToString("dd_MM_yyyy") + ".xlsx";
                    // The JS module is imported on each call and is released by await using once
                    // saveExcelFile has returned.
                    await using var modulo = await _jSRuntime.InvokeAsync<IJSObjectReference>("import", "./scripts/DescargaExcel.js");
                    await modulo.InvokeVoidAsync("saveExcelFile", nombreArchivo, rslt!.Data!.ToString());
                }
            }
        }

        /// <summary>
        /// Posts the given vacancies. The file name takes IdActivacion from the first item, so an
        /// empty list throws ArgumentOutOfRangeException after a successful response.
        /// </summary>
        public async Task GeneraExcelVacantes(string Token, List<VacanteDto> _vacantes2report)
        {
            _httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Token);
            var result = await _httpClient.PostAsJsonAsync("api/PuestoActivacion/GeneraExcelVacantes", _vacantes2report);
            Response? rslt = null;
            if (result.IsSuccessStatusCode)
            {
                rslt = JsonConvert.DeserializeObject<Response>(await result.Content.ReadAsStringAsync());
            }
            if (rslt is not null && rslt.Success)
            {
                var nombreArchivo = "Vacantes_Activacion_Folio_" + _vacantes2report[0].IdActivacion + "_" + DateTime.Now.ToString("dd_MM_yyyy") + ".xlsx";
                await using var modulo = await _jSRuntime.InvokeAsync<IJSObjectReference>("import", "./scripts/DescargaExcel.js");
                await modulo.InvokeVoidAsync("saveExcelFile", nombreArchivo, rslt!.Data!.ToString());
            }
        }

        /// <summary>
        /// An id of 0 is still sent to the server. It only changes the file name, which then
        /// carries no folio number.
        /// </summary>
        public async Task GeneraExcelReporteActivacion(string Token, int _idActivacion)
        {
            _httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Token);
            var result = await _httpClient.GetAsync($"api/Activacion/getReporteByActivacion/{_idActivacion}");
            Response? rslt = null;
            if (result.IsSuccessStatusCode)
            {
                rslt = JsonConvert.DeserializeObject<Response>(await result.Content.ReadAsStringAsync());
            }
            if (rslt is not null && rslt.Success)
            {
                
                // Both branches save the same Data and differ only in the file name.
                if(_idActivacion != 0)
                {
                    var nombreArchivo = "Reporte_Activacion_Folio_" + _idActivacion + "_" + DateTime.Now.ToString("dd_MM_yyyy") + ".xlsx";
                    await using var modulo = await _jSRuntime.InvokeAsync<IJSObjectReference>("import", "./scripts/DescargaExcel.js");
                    await modulo.InvokeVoidAsync("saveExcelFile", nombreArchivo, rslt!.Data!.ToString());
                }
                else
                {
                    var nombreArchivo = "Reporte_Activacione_Activas_" + DateTime.Now.ToString("dd_MM_yyyy") + ".xlsx";
                    await using var modulo = await _jSRuntime.InvokeAsync<IJSObjectReference>("import", "./scripts/DescargaExcel.js");
                    await modulo.InvokeVoidAsync("saveExcelFile", nombreArchivo, rslt!.Data!.ToString());
                }
            }
        }
    }
}
