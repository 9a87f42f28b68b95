namespace ControlRH.Shared.Dto;

public class PuestoActivacionDto
{
    public int IdPuestoActivacion { get; set; }
}
