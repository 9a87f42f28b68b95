namespace ControlRH.Shared.Dto;

/// <summary>
/// A role assignment, with the user's name and the role's name joined in.
/// </summary>
public class UsuarioRolDto
{
    public int IdRolEmpleado { get; set; }
    public string Usuario { get; set; }
    public int NoEmpleado { get; set; }
    public string NombreRol { get; set; }
}
