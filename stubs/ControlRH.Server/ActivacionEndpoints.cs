// Stand-in for the missing API server: the activation request form (its catalogues, consecutive
// GCLAVE numbers, create / edit / additional positions) and the dashboard's activations grid.
// The client's services send a bearer token on all of these.
using ControlRH.Shared.Dto;
using ControlRH.Shared.Dto.Autorizaciones;
using ControlRH.Shared.Roles;
using ControlRH.Shared.Tools;

namespace ControlRH.Server;

public static class ActivacionEndpoints
{
    static readonly string[] Dias = { "Lun", "Mar", "Mie", "Jue", "Vie", "Sab", "Dom" };

    public static void MapActivacion(this IEndpointRouteBuilder app)
    {
        Lista(app, "api/Cliente/getCatClientes", s => s.Clientes);
        Lista(app, "api/EmpresaPago/getCatEmpresas", s => s.EmpresasPago);
        Lista(app, "api/CatTipoContrato/getCatTipoContratos", s => s.TiposContrato);
        Lista(app, "api/CatTipoPosicion/getCatTipoPosicion", s => s.TiposPosicion);
        Lista(app, "api/CatTipoNomina/getCatTipoNomina", s => s.TiposNomina);
        Lista(app, "api/CatTipoFacturacion/getCatTipoFacturacion", s => s.TiposFacturacion);
        Lista(app, "api/PeriodoFacturacion/getCatPeriodoFacturacion", s => s.PeriodosFacturacion);
        Lista(app, "api/Activacion/getDiasFestivos", s => s.DiasFestivos);
        Lista(app, "api/Activacion/getCatRegiones", s => s.Regiones);
        Lista(app, "api/CatAutorizaAdmin/obtenerAutorizadoresNomina", s => Autorizadores(s, "Nomina"));
        Lista(app, "api/CatAutorizaAdmin/obtenerAutorizadoresDirecionGeneral", s => Autorizadores(s, "DG"));
        Lista(app, "api/DashboardPO/getDashActivaciones", s => s.Activaciones.Where(a => a.IdCatEstatusActivacion != Store.ActivacionCancelada).OrderByDescending(a => a.IdActivacion));

        // Each cascading list is filtered by the parent the form posts.
        app.MapPost("api/Division/getCatDivisiones", (ClienteDto body, Store store) =>
            Ok(store, s => s.Divisiones.Where(d => d.IdCliente == body.IdCliente))).RequireToken();
        app.MapPost("api/UnidadNegocio/getCatUnidadesNegocios", (DivisionDto body, Store store) =>
            Ok(store, s => s.UnidadesNegocio.Where(u => u.IdDivision == body.IdDivision))).RequireToken();
        app.MapPost("api/Activacion/getCatEstados", (RegionDto body, Store store) =>
            Ok(store, s => s.Estados.Where(e => e.IdCatRegion == body.IdCatRegion))).RequireToken();
        app.MapPost("api/Activacion/getCatLocalidades", (EstadoDto body, Store store) =>
            Ok(store, s => s.Localidades.Where(l => l.IdCatEstado == body.IdCatEstado))).RequireToken();

        // "1,3,5," -> "Lun,Mie,Vie"
        app.MapGet("api/Activacion/getWeekDays/{ids}", (string ids) => Results.Ok(new Response
        {
            Success = true,
            Data = string.Join(",", ids.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(i => Dias[int.Parse(i) - 1]))
        })).RequireToken();

        app.MapGet("api/Activacion/getConsecutivo/{raiz}", (string raiz, Store store) =>
        {
            lock (store) return Results.Ok(new Response { Success = true, Data = Consecutivo(store, raiz) });
        }).RequireToken();

        app.MapPost("api/Activacion/createActivacion", (ActivacionDto body, Store store) => Crear(store, body)).RequireToken();
        app.MapPost("api/Activacion/createAditionalActivacion", (ActivacionDto body, Store store) => Crear(store, body)).RequireToken();

        // The posted lines are the request's whole new set: lines without an id are new, and
        // vacancies that no longer fall in any line's block are dropped.
        app.MapPost("api/Activacion/editActivacion", (ActivacionDto body, Store store) =>
        {
            lock (store)
            {
                var i = store.Activaciones.FindIndex(a => a.IdActivacion == body.IdActivacion);
                if (i < 0) return Results.Ok(new Response { Success = false, Message = $"No existe la activación {body.IdActivacion}." });
                body.RowCreatedAt = store.Activaciones[i].RowCreatedAt;
                body.RowCreatedByIdUsuario = store.Activaciones[i].RowCreatedByIdUsuario;
                body.IdCatEstatusActivacion = 1;
                store.Activaciones[i] = body;
                var vigentes = body.detallePosiciones.SelectMany(d => Puestos(store, body, d)).ToList();
                var quitar = store.PuestosActivacion.Where(p => p.IdActivacion == body.IdActivacion && !vigentes.Contains(p)
                    && p.IdCatEstatusPuestoActivacion == (int)PuestoActivacionEstatus.Vacante).ToList();
                store.PuestosActivacion.RemoveAll(quitar.Contains);
                store.Autorizaciones.RemoveAll(a => quitar.Any(p => p.IdPuestoActivacion == a.IdPuestoActivacion));
                return Results.Ok(new Response { Success = true, Message = $"Activación {body.IdActivacion} modificada.", Data = body.IdActivacion });
            }
        }).RequireToken();

        // The active categories of a product account, for the form's position lines.
        app.MapGet("api/CatPuesto/getPuestos/{id:int}", (int id, Store store) =>
            Ok(store, s => s.Puestos.Where(p => p.IdCatCuentaProducto == id && p.IsActive && !string.IsNullOrEmpty(p.Categoria)))).RequireToken();

        // The people and vacancies of one activation.
        app.MapGet("api/PuestoActivacion/getPersonalActivacion/{id:int}", (int id, Store store) =>
            Ok(store, s => s.PuestosActivacion.Where(p => p.IdActivacion == id))).RequireToken();
    }

    static void Lista<T>(IEndpointRouteBuilder app, string ruta, Func<Store, IEnumerable<T>> lista) =>
        app.MapGet(ruta, (Store store) => Ok(store, lista)).RequireToken();

    static IResult Ok<T>(Store store, Func<Store, IEnumerable<T>> lista)
    {
        lock (store) return Results.Ok(new Response { Success = true, Data = lista(store).ToList() });
    }

    static IEnumerable<CatAutorizaAdminDto> Autorizadores(Store store, string tipo) =>
        store.AutorizadoresAdmin.Where(a => a.Tipo == tipo).Select(a => new CatAutorizaAdminDto { IdCatAutorizaAdmin = a.IdCatAutorizaAdmin, Nombre = a.Nombre });

    /// <summary>One past the highest number of that GCLAVE root in any stored line or position; 1 for a new root.</summary>
    static int Consecutivo(Store store, string raiz) =>
        store.Activaciones.SelectMany(a => a.detallePosiciones)
            .Where(d => string.Equals(d.raiz_GCLAVE, raiz, StringComparison.OrdinalIgnoreCase)).Select(d => d.ConsecutivoFinal ?? 0)
            .Concat(store.PuestosActivacion.Where(p => p.GclaveCompleta?.StartsWith(raiz + "-", StringComparison.OrdinalIgnoreCase) == true)
                .Select(p => int.TryParse(p.GclaveCompleta[(raiz.Length + 1)..], out var n) ? n : 0))
            .DefaultIfEmpty(0).Max() + 1;

    /// <summary>
    /// A new request (type 1), a re-activation (4, IdActivacionOldRef names the old one) or the
    /// additional positions of a request (3): always a new activation, status Solicitado.
    /// </summary>
    static IResult Crear(Store store, ActivacionDto body)
    {
        lock (store)
        {
            body.IdActivacion = store.Activaciones.Select(a => a.IdActivacion ?? 0).DefaultIfEmpty(0).Max() + 1;
            body.IdCatEstatusActivacion = 1;
            store.Activaciones.Add(body);
            body.detallePosiciones.ForEach(d => d.IdActivacionDetalle = null);
            foreach (var d in body.detallePosiciones) Puestos(store, body, d);
            return Results.Ok(new Response { Success = true, Message = $"Activación {body.IdActivacion} registrada.", Data = body.IdActivacion });
        }
    }

    /// <summary>
    /// Files a line under its activation and gives it one position per number of its consecutive
    /// block (ROOT-n), keeping positions the activation already has; each new position of an IP
    /// request with approvers waits for its payroll and DG approval.
    /// </summary>
    static List<PuestoActivacion> Puestos(Store store, ActivacionDto act, ActivacionDetalleDto d)
    {
        d.IdActivacion = act.IdActivacion;
        d.IdActivacionDetalle ??= store.Activaciones.SelectMany(a => a.detallePosiciones).Max(x => x.IdActivacionDetalle ?? 0) + 1;
        var puestos = new List<PuestoActivacion>();
        for (var n = d.ConsecutivoInicial ?? 1; n <= d.ConsecutivoFinal; n++)
        {
            var gclave = $"{d.raiz_GCLAVE}-{n}";
            var p = store.PuestosActivacion.FirstOrDefault(x => x.IdActivacion == act.IdActivacion && x.GclaveCompleta == gclave);
            if (p is null)
            {
                p = new PuestoActivacion
                {
                    IdPuestoActivacion = store.PuestosActivacion.Select(x => x.IdPuestoActivacion).DefaultIfEmpty(0).Max() + 1,
                    IdActivacion = act.IdActivacion.Value,
                    IdCatEstatusPuestoActivacion = (int)PuestoActivacionEstatus.Vacante,
                    FechaEstatus = DateTime.Now,
                    GclaveCompleta = gclave
                };
                store.PuestosActivacion.Add(p);
                if (act.IdTipoReferencia == 3 && act.IdCatAutorizaAdminNom > 0 && act.IdCatAutorizaAdminDG > 0)
                    store.Autorizaciones.Add(new AutorizaAdminDto
                    {
                        IdAutorizacion = store.Autorizaciones.Select(a => a.IdAutorizacion).DefaultIfEmpty(0).Max() + 1,
                        IdPuestoActivacion = p.IdPuestoActivacion,
                        IdCatAutorizaNomina = act.IdCatAutorizaAdminNom.Value,
                        IdCatAutorizaDG = act.IdCatAutorizaAdminDG.Value
                    });
            }
            p.IdActivacionDetalle = d.IdActivacionDetalle.Value;
            p.Categoria = d.Categoria;
            puestos.Add(p);
        }
        return puestos;
    }
}
