namespace ControlRH.Shared.Dto;

public class CatRolesPODto
{
}
