// Stand-in for the missing API server: sign-in.
using ControlRH.Shared.LoginDtos;
using ControlRH.Shared.Tools;

namespace ControlRH.Server;

public static class LoginEndpoints
{
    public static void MapLogin(this IEndpointRouteBuilder app)
    {
        // A wrong pair answers 401: the client reads only the status there.
        app.MapGet("Login/autorizacion", (string alias, string password, Store store) =>
        {
            lock (store)
            {
                var usuario = store.Usuarios.FirstOrDefault(u => u.Alias == alias && u.Password == password);
                if (usuario is null) return Results.Unauthorized();
                var idRol = store.RolDe(usuario.NoEmpleado);
                var usr = new UsuarioPODto
                {
                    Token = Auth.Emitir(usuario, idRol),
                    usuario = new UsuarioDto { Alias = usuario.Alias, IdUsuario = usuario.IdUsuario, NoEmpleado = usuario.NoEmpleado, Nombre = usuario.Nombre },
                    permisosUsuario = new PermisosUsuarioDto { IdCatRoles = idRol },
                    menuDtoL = store.Menus.Where(m => m.Roles.Contains(idRol))
                        .Select(m => new MenuDto { Link = m.Link, Icono = m.Icono, URLMenu = m.URLMenu }).ToList()
                };
                return Results.Ok(new Response { Success = true, Message = "Acceso concedido", Data = usr });
            }
        });
    }
}
