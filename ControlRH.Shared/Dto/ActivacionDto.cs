namespace ControlRH.Shared.Dto;

public class ActivacionDto
{
}
