namespace ControlRH.Shared.Dto;

public class ClienteDto
{
}
