namespace ControlRH.Shared.Dto;

public class DivisionDto
{
}
