namespace ControlRH.Shared.Dto;

/// <summary>
/// A short form of a termination for lists, with type and reason already as text in sTipoBaja and
/// sMotivoBaja.
/// </summary>
public class FormatoBajaSmallDto
{
    public int IdFormatoBaja { get; set; }
    public string Unidad { get; set; }
    public string NombrePersonalBaja { get; set; }
    public string PuestoBaja { get; set; }
    public DateTime FechaSolicitudBaja { get; set; }
    public string sTipoBaja { get; set; }
    public string sMotivoBaja { get; set; }
    public string JustificacionBaja { get; set; }
}
