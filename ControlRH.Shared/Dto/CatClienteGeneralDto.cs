namespace ControlRH.Shared.Dto;

public class CatClienteGeneralDto
{
}
