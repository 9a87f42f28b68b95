#pragma warning disable CS8602

using ControlRH.Shared.Dto;
using ControlRH.Shared.Tools;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Net.Http.Json;


namespace ControlRH.Client.Services
{
    public class ServiceEncuestaSalida : IServiceEncuestaSalida
    {
        private readonly HttpClient _httpClient;
        Response rslt = new Response();

        public ServiceEncuestaSalida(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }
        /// <summary>
        /// Looks up by employee number. GetFromJsonAsync throws HttpRequestException on a
        /// non-success status before the envelope is checked, so callers can see either that
        /// exception or the one carrying the server's Message.
        /// </summary>
        public async Task<FormatoBajaSmallDto> BuscarEmpleado(int NumEmpleado, string Token)
        {
            var SolicitudBajaDto = new FormatoBajaSmallDto();

            // DefaultRequestHeaders belongs to the client instance, so the token remains for every
            // later request sent through it, including requests from the other methods here.
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            var rslt = await _httpClient.GetFromJsonAsync<Response>($"api/EncuestaSalida/BuscarEmpleado/{NumEmpleado}");
            if (rslt.Success)
            {
                // A Success envelope with null Data throws NullReferenceException here; the
                // null-forgiving operators only silence warnings and add no check.
                SolicitudBajaDto = JsonConvert.DeserializeObject<FormatoBajaSmallDto>(rslt!.Data!.ToString()!)!;                
                return SolicitudBajaDto;
            }
            else
                throw new Exception(rslt?.Message);
        }
        /// <summary>
        /// Same flow as BuscarEmpleado, keyed by IdSolicitudBaja and bound to DatosEmpleadoDto.
        /// </summary>
        public async Task<DatosEmpleadoDto> BuscarEmpleadoId(int IdSolicitudBaja, string Token)
        {
            var SolicitudBajaDto = new DatosEmpleadoDto();

            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            var rslt = await _httpClient.GetFromJsonAsync<Response>($"api/EncuestaSalida/BuscarEmpleadoId/{IdSolicitudBaja}");
            if (rslt.Success)
            {
                SolicitudBajaDto = JsonConvert.DeserializeObject<DatosEmpleadoDto>(rslt!.Data!.ToString()!)!;
                return SolicitudBajaDto;
            }
            else
                throw new Exception(rslt?.Message);
        }

        /// <summary>
        /// Returns the server's version rebuilt from Data, not the object passed in. Reassigning
        /// the parameter leaves the caller's instance unchanged, so values filled in by the server
        /// arrive only through the return value.
        /// </summary>
        public async Task<LinkEncuestaSalidumDto> InsertaLink(LinkEncuestaSalidumDto linkEncuestaSalidumDto, string Token)
        {
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            var result = await _httpClient.PostAsJsonAsync("api/EncuestaSalida/InsertaLink", linkEncuestaSalidumDto);
            // The body is parsed even for error status codes, so a failure is reported through the
            // envelope's Success and Message whenever the server sends one.
            var rslt = JsonConvert.DeserializeObject<Response>((await result.Content.ReadAsStringAsync())!)!;

            if (rslt.Success)
            {
                linkEncuestaSalidumDto = JsonConvert.DeserializeObject<LinkEncuestaSalidumDto>(rslt!.Data!.ToString()!)!;
                return linkEncuestaSalidumDto;
            }
            else
                throw new Exception(rslt?.Message);
        }
        /// <summary>
        /// Saves the survey with the same post-then-unwrap steps as InsertaLink and returns the DTO
        /// rebuilt from Data.
        /// </summary>
        public async Task<EncuestaSalidaDto> GrabaEncuesta(EncuestaSalidaDto encuestaSalidaDto, string Token)
        {
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            var result = await _httpClient.PostAsJsonAsync("api/EncuestaSalida/GrabaEncuesta", encuestaSalidaDto);
            var rslt = JsonConvert.DeserializeObject<Response>((await result.Content.ReadAsStringAsync())!)!;

            if (rslt.Success)
            {
                encuestaSalidaDto = JsonConvert.DeserializeObject<EncuestaSalidaDto>(rslt!.Data!.ToString()!)!;
                return encuestaSalidaDto;
            }
            else
                throw new Exception(rslt?.Message);
        }

        /// <summary>
        /// Finds the link for an idFormatoBaja through the BuscarLink route.
        /// </summary>
        public async Task<LinkEncuestaSalidumDto> BuscaLink(int idFormatoBaja, string Token)
        {
            var LinkEncuestaSalidumDto = new LinkEncuestaSalidumDto();

            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            var rslt = await _httpClient.GetFromJsonAsync<Response>($"api/EncuestaSalida/BuscarLink/{idFormatoBaja}");
            if (rslt.Success)
            {
                LinkEncuestaSalidumDto = JsonConvert.DeserializeObject<LinkEncuestaSalidumDto>(rslt!.Data!.ToString()!)!;
                return LinkEncuestaSalidumDto;
            }
            else
                throw new Exception(rslt?.Message);
        }

        /// <summary>
        /// The tokenLink text is concatenated into the route as it is, unlike the numeric ids
        /// interpolated elsewhere. It is separate from the bearer Token argument.
        /// </summary>
        public async Task<LinkEncuestaSalidumDto> BuscaLinkToken(string tokenLink, string Token)
        {
            var LinkEncuestaSalidumDto = new LinkEncuestaSalidumDto();

            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            var rslt = await _httpClient.GetFromJsonAsync<Response>("api/EncuestaSalida/BuscarLinkToken/" + tokenLink);
            if (rslt.Success)
            {
                LinkEncuestaSalidumDto = JsonConvert.DeserializeObject<LinkEncuestaSalidumDto>(rslt!.Data!.ToString()!)!;
                return LinkEncuestaSalidumDto;
            }
            else
                throw new Exception(rslt?.Message);
        }

        /// <summary>
        /// Looks up the link by its own id through the BuscarIdLink route.
        /// </summary>
        public async Task<LinkEncuestaSalidumDto> BuscaIdLink(int idLink, string Token)
        {
            var LinkEncuestaSalidumDto = new LinkEncuestaSalidumDto();

            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            var rslt = await _httpClient.GetFromJsonAsync<Response>($"api/EncuestaSalida/BuscarIdLink/{idLink}");
            if (rslt.Success)
            {
                LinkEncuestaSalidumDto = JsonConvert.DeserializeObject<LinkEncuestaSalidumDto>(rslt!.Data!.ToString()!)!;
                return LinkEncuestaSalidumDto;
            }
            else
                throw new Exception(rslt?.Message);
        }

        /// <summary>
        /// Route segments follow parameter order: page 2, 10 rows, Opc 1 and numero 5 request
        /// GridLinkEncuesta/2/10/1/5. Opc and numero pass through unchanged.
        /// </summary>
        public async Task<List<GridLinkEncuestaSalidaDto>> GridLinkEncuesta(int numpagina, int numregistros, int Opc, int numero, string Token)
        {
            List<GridLinkEncuestaSalidaDto> GridlinkDto = new List<GridLinkEncuestaSalidaDto>();
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);

            var rslt = await _httpClient.GetFromJsonAsync<Response>($"api/EncuestaSalida/GridLinkEncuesta/{numpagina}/{numregistros}/{Opc}/{numero}");
            if (rslt.Success)
            {
                // Results are copied into a fresh list. If Data parses to null, AddRange throws
                // ArgumentNullException instead of returning an empty list.
                GridlinkDto.AddRange(JsonConvert.DeserializeObject<List<GridLinkEncuestaSalidaDto>>(rslt!.Data!.ToString()!)!);                
                return GridlinkDto;
            }
            else
                throw new Exception(rslt?.Message);
        }

        /// <summary>
        /// Same paging and route layout as GridLinkEncuesta, sent to the GridLinkCaduco route.
        /// </summary>
        public async Task<List<GridLinkEncuestaSalidaDto>> GridLinkCaduco(int numpagina, int numregistros, int Opc, int numero, string Token)
        {
            List<GridLinkEncuestaSalidaDto> GridlinkDto = new List<GridLinkEncuestaSalidaDto>();
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);

            var rslt = await _httpClient.GetFromJsonAsync<Response>($"api/EncuestaSalida/GridLinkCaduco/{numpagina}/{numregistros}/{Opc}/{numero}");
            if (rslt.Success)
            {
                GridlinkDto.AddRange(JsonConvert.DeserializeObject<List<GridLinkEncuestaSalidaDto>>(rslt!.Data!.ToString()!)!);
                return GridlinkDto;
            }
            else
                throw new Exception(rslt?.Message);
        }

        /// <summary>
        /// Takes only page and row count, so the route has two segments, for example
        /// GridLinkUsado/1/20.
        /// </summary>
        public async Task<List<GridLinkEncuestaSalidaDto>> GridLinkUsado(int numpagina, int numregistros, string Token)
        {
            List<GridLinkEncuestaSalidaDto> GridlinkDto = new List<GridLinkEncuestaSalidaDto>();
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);

            var rslt = await _httpClient.GetFromJsonAsync<Response>($"api/EncuestaSalida/GridLinkUsado/{numpagina}/{numregistros}");
            if (rslt.Success)
            {
                GridlinkDto.AddRange(JsonConvert.DeserializeObject<List<GridLinkEncuestaSalidaDto>>(rslt!.Data!.ToString()!)!);
                return GridlinkDto;
            }
            else
                throw new Exception(rslt?.Message);
        }

        /// <summary>
        /// Returns true on Success and throws otherwise, so it never returns false. Any Data in the
        /// envelope is ignored.
        /// </summary>
        public async Task<bool> UpdateLink(GridLinkEncuestaSalidaDto GridLink, string Token)
        {
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            var result = await _httpClient.PostAsJsonAsync("api/EncuestaSalida/UpdateLink", GridLink);
            var rslt = JsonConvert.DeserializeObject<Response>((await result.Content.ReadAsStringAsync())!)!;

            if (rslt.Success)
            {
                return true;
            }
            else
                throw new Exception(rslt?.Message);
        }
    }
}
