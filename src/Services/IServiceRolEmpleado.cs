/*
 * Declares a list query and a save that reports only a bool; unlike the sibling services, neither
 * method takes a token.
 */
using ControlRH.Shared.Dto;
using System.Collections.Generic;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace ControlRH.Client.Services
{
    public interface IServiceRolEmpleado
    {
        Task<List<UsuarioRolDto>> ObtieneListsRolEmpleadoAsync();
        Task<bool> GuardaNuevoRolEmpleadoAsync(RolEmpleadoDto rolEmpleadoDto);
    }
}
