/*
 * Declares the client calls for activations and the catalogs they need. Every method takes a token
 * string and returns the raw HttpResponseMessage, so each caller must check the status and read
 * the body itself. The region, state and locality lookups take the previously selected RegionDto
 * or EstadoDto, so they are called in that order.
 */
using ControlRH.Shared.Dto;
using System.Net.Http;

namespace ControlRH.Client.Services;

public interface IServiceActivaciones
{
    Task<HttpResponseMessage> createActivacionService(string Token, ActivacionDto _activacion);
    Task<HttpResponseMessage> getActivacionesService(string Token);
    Task<HttpResponseMessage> getDetallesActivacion(string Token, int _IdActivacion);
    Task<HttpResponseMessage> editActivacionService(string Token, ActivacionDto _activacion);
    Task<HttpResponseMessage> createAditionalActivacionService(string Token, ActivacionDto _activacion);
    Task<HttpResponseMessage> cancelActivacionService(string Token, ActivacionDto _activacion);
    Task<HttpResponseMessage> initActivacionService(string Token, ActivacionDto _activacion);
    Task<HttpResponseMessage> getConsecutivoGClave(string Token, string _GClave);
    /// <summary>
    /// The day ids arrive as one string, not as a list.
    /// </summary>
    Task<HttpResponseMessage> getWeekDays(string Token, string _idsDays);
    Task<HttpResponseMessage> getRegionesService(string Token);
    Task<HttpResponseMessage> getEstadosService(string Token, RegionDto selectedRegion);
    Task<HttpResponseMessage> getLocalidadesService(string Token, EstadoDto selectedEstado);
    Task<HttpResponseMessage> getDiasFestivosService(string Token);
}
