namespace ControlRH.Shared.Dto;

public class UsuarioRolDto
{
}
