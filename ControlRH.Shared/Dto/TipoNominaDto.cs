namespace ControlRH.Shared.Dto;

/// <summary>
/// A payroll type of the catalogue, with its id and display name.
/// </summary>
public class TipoNominaDto
{
    public int IdCatTipoNomina { get; set; }
    public string Nombre { get; set; }
}
