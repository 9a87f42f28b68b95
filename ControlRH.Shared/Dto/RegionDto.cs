namespace ControlRH.Shared.Dto;

public class RegionDto
{
}
