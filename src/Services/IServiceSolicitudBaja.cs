/*
 * Declares an employee lookup plus single and bulk saves; both saves return only a bool, so a
 * caller cannot tell why one failed.
 */
using ControlRH.Shared.Dto;
using System.Collections.Generic;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace ControlRH.Client.Services
{
    public interface IServiceSolicitudBaja
    {
        Task<AltumDto> BuscaEmpleadoAsync(int idEmpleado, string token);
        Task<bool> GuardaNuevaBajaAsync(FormatoBajaDto formatoBajaDto, string token);
        Task<bool> RealizaBajaMasivaAsync(List<PuestoActivacionDto> obj, string token);
    }
}
