namespace ControlRH.Shared.LoginDtos;

/// <summary>
/// The signed-in user as the sign-in answers it: token, identity and the menu of the role.
/// </summary>
public class UsuarioCosmicDto
{
    public string Token { get; set; }
    public UsuarioDto usuario { get; set; }
    public List<MenuDto> menuDtoL { get; set; } = new();
}

public class UsuarioDto
{
    public string Alias { get; set; }
    public int IdUsuario { get; set; }
    public int NoEmpleado { get; set; }
    public string Nombre { get; set; }
}

public class MenuDto
{
    public string Link { get; set; }
    public string Icono { get; set; }
    public string URLMenu { get; set; }
}
