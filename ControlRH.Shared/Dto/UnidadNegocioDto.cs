namespace ControlRH.Shared.Dto;

/// <summary>
/// A business unit of a division, with its UEN.
/// </summary>
public class UnidadNegocioDto
{
    public int IdUnidadNegocio { get; set; }
    public string Nombre { get; set; }
    public decimal? Uens { get; set; }
}
