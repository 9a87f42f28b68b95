namespace ControlRH.Shared.Dto;

/// <summary>
/// A requested position that has no category yet; it is sent wherever a CatPuestoDto is expected.
/// </summary>
public class CatPuestoSolicitadoDto : CatPuestoDto
{
}
