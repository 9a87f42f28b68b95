/*
 * Declares one call keyed by a selected DivisionDto, returning the raw HttpResponseMessage for the
 * caller to parse.
 */
using ControlRH.Shared.Dto;
using System.Net.Http;
using System.Threading.Tasks;

namespace ControlRH.Client.Services
{
    public interface IServiceUnidadNegocio
    {
        Task<HttpResponseMessage> getUnidadesNegocioService(string Token, DivisionDto selectedDivision);
    }
}
