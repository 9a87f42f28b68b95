namespace ControlRH.Shared.Dto;

/// <summary>
/// Links an employee number to a role, with an active flag.
/// </summary>
public class RolEmpleadoDto
{
    public int IdRolEmpleado { get; set; }
    public int NoEmpleado { get; set; }
    public int IdCatRolesPO { get; set; }
    public bool IsActive { get; set; }
}
