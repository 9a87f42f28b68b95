/*
 * Declares three calls that return a plain Task with no data, so only completion or a faulted task
 * tells the caller anything.
 */
using ControlRH.Shared.Dto;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ControlRH.Client.Services
{
    public interface IServiceReporteExcel
    {
        Task GeneraExcelBajas(int noEmpleado, string token);
        Task GeneraExcelVacantes(string Token, List<VacanteDto> _vacantes2report);
        Task GeneraExcelReporteActivacion(string Token, int _idActivacion);
    }
}
