// Stand-in for the missing API server: the roles catalogue and the role of each employee.
// Their client services send no bearer token, so these endpoints ask for none.
using ControlRH.Shared.Dto;
using ControlRH.Shared.Tools;

namespace ControlRH.Server;

public static class RolEmpleadoEndpoints
{
    public static void MapRolEmpleado(this IEndpointRouteBuilder app)
    {
        app.MapGet("api/CatRolesPO/ObtieneListaCatRoles", (Store store) =>
        {
            lock (store)
            {
                var roles = store.Roles.OrderBy(r => r.IdCatRoles)
                    .Select(r => new CatRolesPODto { IdCatRoles = r.IdCatRoles, NombreRol = r.Nombre }).ToList();
                return Results.Ok(new Response { Success = true, Message = "Catálogo de roles", Data = roles });
            }
        });

        // Every assignment with the employee's name and the role's name.
        app.MapGet("api/RolEmpleado/ObtieneListaRolEmpleado", (Store store) =>
        {
            lock (store)
            {
                var lista = store.RolesEmpleado.OrderBy(r => r.IdRolEmpleado).Select(r => new UsuarioRolDto
                {
                    IdRolEmpleado = r.IdRolEmpleado,
                    NoEmpleado = r.NoEmpleado,
                    Usuario = store.Usuarios.FirstOrDefault(u => u.NoEmpleado == r.NoEmpleado)?.Nombre,
                    NombreRol = store.Roles.FirstOrDefault(c => c.IdCatRoles == r.IdCatRoles)?.Nombre
                }).ToList();
                return Results.Ok(new Response { Success = true, Message = "Roles por empleado", Data = lista });
            }
        });

        // Id 0 assigns a role to an employee who has none; any other id changes that assignment's role.
        // The client reads only the lowercase "success" key of the answer.
        app.MapPost("api/RolEmpleado/GuardaNuevoRolEmpleado", (RolEmpleadoDto dto, Store store) =>
        {
            lock (store)
            {
                if (!store.Roles.Any(c => c.IdCatRoles == dto.IdCatRolesPO))
                    return Results.Ok(new Response { Success = false, Message = "Rol inexistente" });
                if (dto.IdRolEmpleado == 0)
                {
                    if (!store.Usuarios.Any(u => u.NoEmpleado == dto.NoEmpleado))
                        return Results.Ok(new Response { Success = false, Message = "Empleado inexistente" });
                    if (store.RolesEmpleado.Any(r => r.NoEmpleado == dto.NoEmpleado))
                        return Results.Ok(new Response { Success = false, Message = "El empleado ya tiene un rol asignado" });
                    var nuevo = new RolEmpleado
                    {
                        IdRolEmpleado = store.RolesEmpleado.Select(r => r.IdRolEmpleado).DefaultIfEmpty().Max() + 1,
                        NoEmpleado = dto.NoEmpleado,
                        IdCatRoles = dto.IdCatRolesPO
                    };
                    store.RolesEmpleado.Add(nuevo);
                    return Results.Ok(new Response { Success = true, Message = "Rol asignado", Data = nuevo.IdRolEmpleado });
                }
                var asignado = store.RolesEmpleado.FirstOrDefault(r => r.IdRolEmpleado == dto.IdRolEmpleado);
                if (asignado is null)
                    return Results.Ok(new Response { Success = false, Message = "Asignación inexistente" });
                asignado.IdCatRoles = dto.IdCatRolesPO;
                return Results.Ok(new Response { Success = true, Message = "Rol actualizado", Data = asignado.IdRolEmpleado });
            }
        });
    }
}
