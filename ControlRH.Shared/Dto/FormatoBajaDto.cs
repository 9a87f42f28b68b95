namespace ControlRH.Shared.Dto;

public class FormatoBajaDto
{
    public int NumeroEmpleado { get; set; }
}
