/*
 * Declares listing general clients and saving one through a single create-or-update call, both
 * token-based and returning raw HTTP responses.
 */
using ControlRH.Shared.Dto;
using System.Net.Http;

namespace ControlRH.Client.Services;

public interface IServiceClientesGenerales
{
    Task<HttpResponseMessage> getClientesGeneralesService(string Token);
    Task<HttpResponseMessage> updateOrCreateClienteGeneralService(string Token, CatClienteGeneralDto _clienteGen);
}
