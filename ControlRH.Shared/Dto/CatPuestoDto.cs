namespace ControlRH.Shared.Dto;

public class CatPuestoDto
{
}
