namespace ControlRH.Shared.Dto;

/// <summary>
/// A position type of the catalogue, with its id and display name.
/// </summary>
public class TipoPosicionDto
{
    public int IdCatTipoPosicion { get; set; }
    public string Nombre { get; set; }
}
