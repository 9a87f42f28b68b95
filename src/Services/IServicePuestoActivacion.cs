/*
 * Declares the asynchronous contract for PuestoActivacionDto operations. Seven of the eight
 * methods return the raw HttpResponseMessage, so the caller must check the status and deserialize
 * the body itself. Every method receives the token as an argument rather than holding it.
 */
using ControlRH.Shared.Dto;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace ControlRH.Client.Services
{
    public interface IServicePuestoActivacion
    {
        /// <summary>
        /// Unlike the other methods here, the token comes last and the result arrives already
        /// deserialized.
        /// </summary>
        Task<PuestoActivacionBajaDto> BuscaEmpleadoPuestoActivacionAsync(int noEmpleado, string token);
        Task<HttpResponseMessage> updatePuestoService(string Token, PuestoActivacionDto _puesto2Update);
        Task<HttpResponseMessage> getPersonalFromAltasService(string Token, PuestoActivacionDto _vacante2Cover);
        Task<HttpResponseMessage> assignPersonalService(string Token, PuestoActivacionDto _person2Assign);
        Task<HttpResponseMessage> closePositionService(string Token, PuestoActivacionDto _position2Close);
        Task<HttpResponseMessage> getPersonalActivacion(string Token, int _IdActivacion);
        Task<HttpResponseMessage> getVacantesFromActivacion(string Token, int _IdActivacion);
        Task<HttpResponseMessage> getPuestosVacantesInActivacion(string Token, int _IdActivacion);
    }
}
