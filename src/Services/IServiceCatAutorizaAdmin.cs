/*
 * Declares two token-based authorizer lookups that return raw HTTP responses for callers to parse.
 */
using System.Net.Http;

namespace ControlRH.Client.Services;

public interface IServiceCatAutorizaAdmin
{
    Task<HttpResponseMessage> getAutorizadoresDGService(string Token);
    Task<HttpResponseMessage> getAutorizadoresNomService(string Token);
}
