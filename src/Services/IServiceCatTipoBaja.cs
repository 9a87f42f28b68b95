/*
 * Declares one call without a token that returns the TipoBaja catalog as deserialized DTOs.
 */
using ControlRH.Shared.Dto;

namespace ControlRH.Client.Services;

public interface IServiceCatTipoBaja
{
    Task<List<CatTipoBajaDto>> ObtieneTiposBaja();
}
