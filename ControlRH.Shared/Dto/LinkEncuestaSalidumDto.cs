namespace ControlRH.Shared.Dto;

/// <summary>
/// A survey link issued for a termination request, with token, creation and validity dates, and
/// whether and when it was used.
/// </summary>
public class LinkEncuestaSalidumDto
{
    public int IdLink { get; set; }
    public int IdSolicitudBaja { get; set; }
    public string Link { get; set; }
    public string Token { get; set; }
    public DateTime FechaCreacion { get; set; }
    public DateTime FechaVigencia { get; set; }
    public bool Usado { get; set; }
    public DateTime? FechaUso { get; set; }
}
