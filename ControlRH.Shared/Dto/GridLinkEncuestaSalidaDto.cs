namespace ControlRH.Shared.Dto;

/// <summary>
/// A row of the survey-links grid; FechaUso is null while the link is unused.
/// </summary>
public class GridLinkEncuestaSalidaDto
{
    public int IdLink { get; set; }
    public int NumeroEmpleado { get; set; }
    public string NombrePersonalBaja { get; set; }
    public string PuestoBaja { get; set; }
    public DateTime FechaVigencia { get; set; }
    public DateTime? FechaUso { get; set; }
}
