/*
 * Declares a GClave search by employee number and a FormatoBaja list fetch, both taking a token.
 */
using ControlRH.Shared.Dto;

namespace ControlRH.Client.Services;

public interface IServiceGClave
{
    Task<PuestoActivacionDto> BuscaGClaveAsync(int noEmpleado, string token);

    Task<List<FormatoBajaDto>> ObtieneListaBajaAsync(string token);
}
