/*
 * Declares the exit-survey link calls: finding an employee by number or by exit request id,
 * creating a link or finding one by form id, link id or link token, saving a survey, paging link
 * grids and updating a link. These methods return deserialized DTOs and take the token last.
 */
using ControlRH.Shared.Dto;

namespace ControlRH.Client.Services;

public interface IServiceEncuestaSalida
{
    Task<FormatoBajaSmallDto> BuscarEmpleado(int NumEmpleado, string Token);
    Task<DatosEmpleadoDto> BuscarEmpleadoId(int IdSolicitudBaja, string Token);
    Task<LinkEncuestaSalidumDto> InsertaLink(LinkEncuestaSalidumDto linkEncuestaSalidumDto, string Token);
    Task<LinkEncuestaSalidumDto> BuscaLink(int idFormatoBaja, string Token);
    Task<LinkEncuestaSalidumDto> BuscaIdLink(int idLink, string Token);
    Task<LinkEncuestaSalidumDto> BuscaLinkToken(string tokenLink, string Token);
    Task<EncuestaSalidaDto> GrabaEncuesta(EncuestaSalidaDto encuestaSalida, string Token);
    /// <summary>
    /// The page is chosen by numpagina and numregistros; Opc and numero are passed through without
    /// being read here.
    /// </summary>
    Task<List<GridLinkEncuestaSalidaDto>> GridLinkEncuesta(int numpagina, int numregistros,int Opc, int numero,string Token);
    Task<List<GridLinkEncuestaSalidaDto>> GridLinkCaduco(int numpagina, int numregistros, int Opc,int numero, string Token);
    Task<List<GridLinkEncuestaSalidaDto>> GridLinkUsado(int numpagina, int numregistros,string Token);
    Task<bool> UpdateLink(GridLinkEncuestaSalidaDto encuestaSalidaDto,string Token);
    
}
