namespace ControlRH.Shared.Dto;

public class AltumDto
{
}
