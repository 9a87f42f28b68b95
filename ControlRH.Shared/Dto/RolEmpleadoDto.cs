namespace ControlRH.Shared.Dto;

public class RolEmpleadoDto
{
}
