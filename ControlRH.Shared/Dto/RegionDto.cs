namespace ControlRH.Shared.Dto;

/// <summary>
/// A region. Its posted id filters the states list endpoint.
/// </summary>
public class RegionDto
{
    public int IdCatRegion { get; set; }
    public string Nombre { get; set; }
}
