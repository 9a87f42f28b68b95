namespace ControlRH.Shared.Dto;

public class CatCuentaGeneralDto
{
}
