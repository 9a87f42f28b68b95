namespace ControlRH.Shared.Dto;

public class DatosEmpleadoDto
{
}
