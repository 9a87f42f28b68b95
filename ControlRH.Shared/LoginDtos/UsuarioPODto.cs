namespace ControlRH.Shared.LoginDtos;

/// <summary>
/// The signed-in user with the permissions of the role.
/// </summary>
public class UsuarioPODto : UsuarioCosmicDto
{
    public PermisosUsuarioDto permisosUsuario { get; set; }
}

public class PermisosUsuarioDto
{
    public int IdCatRoles { get; set; }
}
