namespace ControlRH.Shared.Dto.Autorizaciones;

/// <summary>
/// The approval of one activation position: the payroll (Nómina) stage, then the Dirección General stage.
/// </summary>
public class AutorizaAdminDto
{
    public int IdAutorizacion { get; set; }
    public int IdPuestoActivacion { get; set; }
    public int IdCatAutorizaNomina { get; set; }
    public int IdCatAutorizaDG { get; set; }
    public DateTime? FechaNomina { get; set; }
    public bool? AutorizaNomina { get; set; }
    public string ObservacionNomina { get; set; }
    public DateTime? FechaDG { get; set; }
    public bool? AutorizaDG { get; set; }
    public string ObservacionDG { get; set; }
}
