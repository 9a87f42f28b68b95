namespace ControlRH.Shared.Dto;

public class CatTipoTerminacionDto
{
}
