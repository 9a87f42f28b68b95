namespace ControlRH.Shared.Dto.Enums;

/// <summary>
/// Role ids (permisosUsuario.IdCatRoles) of the position-category pages.
/// </summary>
public enum RoleEnum
{
    Supradmin = 1,
    Admin = 2,
    Supervisor = 3,
    Mesadecontrol = 4,
    Salario = 5
}
