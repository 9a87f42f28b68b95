/*
 * Declares one token-based lookup of divisions for a selected ClienteDto, returning the raw HTTP
 * response.
 */
using ControlRH.Shared.Dto;
using System.Net.Http;

namespace ControlRH.Client.Services;

public interface IServiceDivision
{
    Task<HttpResponseMessage> getDivisionesService(string Token,ClienteDto selectedClient);

}
