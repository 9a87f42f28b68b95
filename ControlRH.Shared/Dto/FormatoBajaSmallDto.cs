namespace ControlRH.Shared.Dto;

public class FormatoBajaSmallDto
{
}
