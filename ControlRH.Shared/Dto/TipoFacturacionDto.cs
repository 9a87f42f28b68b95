namespace ControlRH.Shared.Dto;

/// <summary>
/// A billing type of the catalogue, with its id and display name.
/// </summary>
public class TipoFacturacionDto
{
    public int IdCatTipoFacturacion { get; set; }
    public string Nombre { get; set; }
}
