// Stand-in for the missing API server: employees with their positions, the termination catalogues
// and the termination requests (Formato de Baja).
using ControlRH.Shared.Dto;

namespace ControlRH.Server;

public partial class Store
{
    /// <summary>Employees and the position each holds; Baja is set once a termination is saved.</summary>
    public List<PuestoEmpleado> PuestosEmpleado { get; set; } = new();
    public List<CatTipoTerminacionDto> CatTiposTerminacion { get; set; } = new();
    public List<CatTerminacionMotivo> CatTerminacionMotivos { get; set; } = new();
    public List<CatTerminacionSubMotivo> CatTerminacionSubMotivos { get; set; } = new();
    /// <summary>Saved termination requests: IdFormatoBaja is the request's id, NumeroEmpleado the employee who leaves.</summary>
    public List<FormatoBajaDto> SolicitudesBaja { get; set; } = new();
}

public class PuestoEmpleado
{
    public int NoEmpleado { get; set; }
    public string Nombre { get; set; }
    public string Paterno { get; set; }
    public string Materno { get; set; }
    public string Puesto { get; set; }
    /// <summary>The unit (cost centre) the employee belongs to.</summary>
    public string CostosD { get; set; }
    public string Area { get; set; }
    public string Localidad { get; set; }
    public DateTime FechaAlta { get; set; }
    public string GClave { get; set; }
    public int ConsecutivoGClave { get; set; }
    public bool Baja { get; set; }
}

/// <summary>A termination motive and the type it belongs to.</summary>
public class CatTerminacionMotivo : CatTerminacionMotivoDto
{
    public int IdCatTipoTerminacion { get; set; }
}

/// <summary>A termination sub-motive and the motive it belongs to.</summary>
public class CatTerminacionSubMotivo : CatTerminacionSubMotivoDto
{
    public int IdCatTerminacionMotivo { get; set; }
}
