namespace ControlRH.Shared.Dto;

/// <summary>
/// A contract type of the catalogue, with its id and display name.
/// </summary>
public class TipoContratoDto
{
    public int IdCatTipoContrato { get; set; }
    public string Nombre { get; set; }
}
