namespace ControlRH.Shared.Dto;

public class EstadoDto
{
}
