// Stand-in for the missing API server: the exit-survey store (survey links and the answers), and the
// terminations the survey pages show, read from the Formato de Baja store.
using ControlRH.Shared.Dto;

namespace ControlRH.Server;

public partial class Store
{
    /// <summary>The saved termination requests (Formato de Baja) joined with the employee who leaves.</summary>
    public IEnumerable<BajaEncuesta> BajasEncuesta => SolicitudesBaja.Select(s =>
    {
        var empleado = PuestosEmpleado.FirstOrDefault(e => e.NoEmpleado == s.NumeroEmpleado) ?? new PuestoEmpleado { Nombre = s.NombrePersonalBaja };
        return new BajaEncuesta
        {
            IdFormatoBaja = s.IdFormatoBaja,
            NumeroEmpleado = s.NumeroEmpleado,
            Paterno = empleado.Paterno,
            Materno = empleado.Materno,
            Nombre = empleado.Nombre,
            Puesto = s.PuestoBaja,
            Unidad = empleado.CostosD,
            Area = empleado.Area,
            Localidad = empleado.Localidad,
            JefeInmediato = s.NombreSolicitante,
            FechaAlta = empleado.FechaAlta,
            FechaSolicitudBaja = s.FechaSolicitudBaja,
            TipoBaja = s.DescripcionTipoTerminacion,
            MotivoBaja = s.DescripcionMotivoTerminacion,
            SubMotivoBaja = s.DescripcionSubMotivoTerminacion,
            JustificacionBaja = s.JustificacionBaja
        };
    });
    public List<LinkEncuestaSalidumDto> LinksEncuesta { get; set; } = new();
    public List<EncuestaSalidaDto> EncuestasSalida { get; set; } = new();

    /// <summary>A link's grid row: the link joined with its termination.</summary>
    public GridLinkEncuestaSalidaDto FilaLink(LinkEncuestaSalidumDto link)
    {
        var baja = BajasEncuesta.FirstOrDefault(b => b.IdFormatoBaja == link.IdSolicitudBaja) ?? new BajaEncuesta();
        return new GridLinkEncuestaSalidaDto
        {
            IdLink = link.IdLink,
            NumeroEmpleado = baja.NumeroEmpleado,
            NombrePersonalBaja = baja.NombreCompleto,
            PuestoBaja = baja.Puesto,
            FechaVigencia = link.FechaVigencia,
            FechaUso = link.FechaUso
        };
    }
}

/// <summary>A termination (baja) as the exit-survey pages show it.</summary>
public class BajaEncuesta
{
    public int IdFormatoBaja { get; set; }
    public int NumeroEmpleado { get; set; }
    public string Paterno { get; set; }
    public string Materno { get; set; }
    public string Nombre { get; set; }
    public string Puesto { get; set; }
    public string Unidad { get; set; }
    public string Area { get; set; }
    public string Localidad { get; set; }
    public string JefeInmediato { get; set; }
    public DateTime FechaAlta { get; set; }
    public DateTime FechaSolicitudBaja { get; set; }
    public string TipoBaja { get; set; }
    public string MotivoBaja { get; set; }
    public string SubMotivoBaja { get; set; }
    public string JustificacionBaja { get; set; }

    public string NombreCompleto => $"{Nombre} {Paterno} {Materno}";
}
