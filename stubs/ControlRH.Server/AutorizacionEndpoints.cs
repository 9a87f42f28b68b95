// Stand-in for the missing API server: the payroll and Dirección General approvals of activation positions.
// The client's service sends no bearer token here, so these endpoints ask for none.
using ControlRH.Shared.Dto.Autorizaciones;
using ControlRH.Shared.Tools;

namespace ControlRH.Server;

public static class AutorizacionEndpoints
{
    public static void MapAutorizacion(this IEndpointRouteBuilder app)
    {
        // Payroll stage: no payroll decision yet.
        app.MapGet("api/Autorizacion/ObtieneDatosAutoriza", (Store store) =>
        {
            lock (store) return Lista(store, a => a.AutorizaNomina == null);
        });

        // Dirección General stage: approved by payroll, no DG decision yet, and the chosen DG approver is this user.
        app.MapGet("api/Autorizacion/DatosAutorizaDG/{IdUsuario:int}", (int IdUsuario, Store store) =>
        {
            lock (store)
                return Lista(store, a => a.AutorizaNomina == true && a.AutorizaDG == null
                    && store.AutorizadoresAdmin.Any(x => x.IdCatAutorizaAdmin == a.IdCatAutorizaDG && x.IdUsuario == IdUsuario));
        });

        // The body says the stage: AutorizaDG true is the DG approval, anything else the payroll one.
        app.MapPost("api/Autorizacion/Autoriza", (AutorizaAdminDto body, Store store) =>
            Decide(store, body, body.AutorizaDG == true, true));

        // AutorizaDG false is the DG rejection, anything else the payroll one.
        app.MapPost("api/Autorizacion/Rechaza", (AutorizaAdminDto body, Store store) =>
            Decide(store, body, body.AutorizaDG == false, false));
    }

    /// <summary>Records the decision of one stage; Data is false when that stage was no longer pending.</summary>
    static IResult Decide(Store store, AutorizaAdminDto body, bool dg, bool autoriza)
    {
        lock (store)
        {
            var aut = store.Autorizaciones.FirstOrDefault(a => a.IdAutorizacion == body.IdAutorizacion);
            if (aut is null) return Results.Ok(new Response { Success = false, Message = "No existe la autorización" });
            var pendiente = dg ? aut.AutorizaNomina == true && aut.AutorizaDG == null : aut.AutorizaNomina == null;
            if (pendiente && dg)
            {
                aut.FechaDG = body.FechaDG ?? DateTime.Now;
                aut.AutorizaDG = autoriza;
                aut.ObservacionDG = body.ObservacionDG;
            }
            else if (pendiente)
            {
                aut.FechaNomina = body.FechaNomina ?? DateTime.Now;
                aut.AutorizaNomina = autoriza;
                aut.ObservacionNomina = body.ObservacionNomina;
            }
            return Results.Ok(new Response { Success = true, Data = pendiente });
        }
    }

    /// <summary>The pending approvals joined with their position, activation, position line and creator.</summary>
    static IResult Lista(Store store, Func<AutorizaAdminDto, bool> pendiente)
    {
        var datos =
            from a in store.Autorizaciones.Where(pendiente)
            join p in store.PuestosActivacion on a.IdPuestoActivacion equals p.IdPuestoActivacion
            join act in store.Activaciones on p.IdActivacion equals act.IdActivacion
            let d = act.detallePosiciones.FirstOrDefault(x => x.IdActivacionDetalle == p.IdActivacionDetalle) ?? new()
            let creo = store.Usuarios.FirstOrDefault(u => u.IdUsuario == act.RowCreatedByIdUsuario)
            select new DatosActivacionAdminDto
            {
                IdAutorizacion = a.IdAutorizacion,
                idPuestoactivacion = a.IdPuestoActivacion,
                IdCatAutorizaNomina = a.IdCatAutorizaNomina,
                IdCatAutorizaDG = a.IdCatAutorizaDG,
                FechaNomina = a.FechaNomina,
                AutorizaNomina = a.AutorizaNomina,
                ObservacionNomina = a.ObservacionNomina,
                ObservacionDG = a.ObservacionDG,
                IdActivacion = p.IdActivacion,
                FuncionEspecificaDesc = d.FuncionEspecificaDesc,
                Observaciones = act.Observaciones,
                NumeroEmpleadoCreo = creo?.NoEmpleado ?? 0,
                NombreEmpleadoCreo = creo?.Nombre,
                FechaCreacion = act.RowCreatedAt,
                ClienteNombre = act.ClienteNombre,
                DivisionNombre = act.DivisionNombre,
                UnidadNegocioNombre = act.UnidadNegocioNombre,
                UEN = act.Uen,
                EmpresaNombre = act.EmpresaNombre,
                PuestoGclave = p.GclaveCompleta,
                Puesto = d.PosicionDescripcion,
                Categoria = p.Categoria ?? d.Categoria,
                SueldoDiarioBase = d.SueldoDiarioBase,
                CuentaNombre = act.CuentaProductoNombre,
                TipoContrato = store.TiposContrato.FirstOrDefault(t => t.IdCatTipoContrato == act.IdCatTipoContrato)?.Nombre,
                TipoNomina = store.TiposNomina.FirstOrDefault(t => t.IdCatTipoNomina == act.IdCatTipoNomina)?.Nombre,
                Region = d.nombreRegion,
                Estado = d.nombreEstado,
                Localidad = d.nombreLocalidad
            };
        return Results.Ok(new Response { Success = true, Data = datos.ToList() });
    }
}
