namespace ControlRH.Shared.Dto;

public class AltumDto
{
    public string Costos_D { get; set; }
    public string Nombre { get; set; }
    public string Paterno { get; set; }
    public string Materno { get; set; }
    public string Puesto { get; set; }
}
