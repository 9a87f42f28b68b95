namespace ControlRH.Shared.Dto;

public class PuestoActivacionBajaDto
{
}
