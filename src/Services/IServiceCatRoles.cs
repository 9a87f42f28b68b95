/*
 * Declares one call without a token that returns the roles catalog as a list of CatRolesPODto.
 */
using ControlRH.Shared.Dto;

namespace ControlRH.Client.Services;

public interface IServiceCatRoles
{
    Task<List<CatRolesPODto>> ObtieneListaCatRolesAsync();
}
