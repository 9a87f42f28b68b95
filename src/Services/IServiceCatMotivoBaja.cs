/*
 * Declares one call without a token that returns the MotivoBaja catalog already deserialized into
 * DTOs.
 */
using ControlRH.Shared.Dto;

namespace ControlRH.Client.Services;

public interface IServiceCatMotivoBaja
{
    Task<List<CatMotivoBajaDto>> ObtieneMotivosBaja();
}
