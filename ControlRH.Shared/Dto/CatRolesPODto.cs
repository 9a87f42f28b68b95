/*
 * A role of the catalogue, with its id and display name.
 */
namespace ControlRH.Shared.Dto;

public class CatRolesPODto
{
    public int IdCatRoles { get; set; }
    public string NombreRol { get; set; }
}
