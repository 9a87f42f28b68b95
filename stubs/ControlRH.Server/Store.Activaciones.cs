// Stand-in for the missing API server: activations, their positions and the approvals of those positions.
using ControlRH.Shared.Dto;
using ControlRH.Shared.Dto.Autorizaciones;

namespace ControlRH.Server;

public partial class Store
{
    /// <summary>The requests with their position lines (detallePosiciones).</summary>
    public List<ActivacionDto> Activaciones { get; set; } = new();

    /// <summary>One row per vacancy of a position line, with the person placed in it.</summary>
    public List<PuestoActivacion> PuestosActivacion { get; set; } = new();

    /// <summary>The payroll and Dirección General approval of each position of an IP request.</summary>
    public List<AutorizaAdminDto> Autorizaciones { get; set; } = new();

    /// <summary>The approvers an IP request names, and the user each one is.</summary>
    public List<AutorizadorAdmin> AutorizadoresAdmin { get; set; } = new();
}

public class PuestoActivacion : PuestoActivacionDto
{
    public int IdActivacion { get; set; }
    public int IdActivacionDetalle { get; set; }
}

public class AutorizadorAdmin : CatAutorizaAdminDto
{
    /// <summary>"Nomina" or "DG".</summary>
    public string Tipo { get; set; }
    public int IdUsuario { get; set; }
}
