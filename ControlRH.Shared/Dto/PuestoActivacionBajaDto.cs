namespace ControlRH.Shared.Dto;

/// <summary>
/// A position and its holder for a termination, with the GCLAVE and its number after the root as an
/// int.
/// </summary>
public class PuestoActivacionBajaDto
{
    public int? NoEmpleado { get; set; }
    public string NombresPersonal { get; set; }
    public string APaternoPersonal { get; set; }
    public string AMaternoPersonal { get; set; }
    public string Puesto { get; set; }
    public string GCLAVE { get; set; }
    public int consecutivo_GCLAVE { get; set; }
}
