/*
 * Declares a three-level termination catalog: types first, then motives by type id, then
 * sub-motives by motive id, each taking the token last.
 */
using ControlRH.Shared.Dto;

namespace ControlRH.Client.Services;

public interface IServiceCatTerminaciones
{
    Task<List<CatTipoTerminacionDto>> ObtieneListadoTipoTerminacion(string token);
    Task<List<CatTerminacionMotivoDto>> ObtieneListaTerminacionMotivoPorId(int idTipoTerminacion, string token);
    Task<List<CatTerminacionSubMotivoDto>> ObtieneListadoTerminacionSubMotivoPorId(int idMotivoTerminacion, string token);
}
