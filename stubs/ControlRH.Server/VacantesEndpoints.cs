// Stand-in for the missing API server: the vacancy dialogs (cover a vacancy with a hired person,
// request an incapacity termination, keep collaborators and close an activation).
// Their client services send a bearer token, so every endpoint here checks it.
using ClosedXML.Excel;
using ControlRH.Shared.Dto;
using ControlRH.Shared.Roles;
using ControlRH.Shared.Tools;

namespace ControlRH.Server;

public static class VacantesEndpoints
{
    const int Vacante = (int)PuestoActivacionEstatus.Vacante, Asignado = (int)PuestoActivacionEstatus.Asignado;

    public static void MapVacantes(this IEndpointRouteBuilder app)
    {
        // Hired people of the vacancy's category who hold no position yet.
        app.MapGet("api/PuestoActivacion/getPersonalFromAltas/{idPuestoActivacion:int}", (int idPuestoActivacion, Store store) =>
        {
            lock (store)
            {
                var vacante = store.PuestosActivacion.FirstOrDefault(p => p.IdPuestoActivacion == idPuestoActivacion && p.IdCatEstatusPuestoActivacion == Vacante);
                if (vacante is null) return new Response { Success = false, Message = "La vacante no existe o ya está cubierta" };
                var altas = store.Altas.Where(a => a.Categoria == vacante.Categoria && !store.PuestosActivacion.Any(p => p.NoEmpleado == a.Empleado)).ToList();
                return altas.Count == 0
                    ? new Response { Success = false, Message = $"No hay altas disponibles de la categoría {vacante.Categoria}" }
                    : new Response { Success = true, Data = altas };
            }
        }).RequireToken();

        // Places the person in the vacancy; a person who held another position leaves it vacant.
        app.MapPost("api/PuestoActivacion/saveAssign", (PuestoActivacionDto body, Store store) =>
        {
            lock (store)
            {
                var puesto = store.PuestosActivacion.FirstOrDefault(p => p.IdPuestoActivacion == body.IdPuestoActivacion);
                if (puesto is null || puesto.IdCatEstatusPuestoActivacion != Vacante)
                    return new Response { Success = false, Message = "La vacante no existe o ya está cubierta" };
                foreach (var anterior in store.PuestosActivacion.Where(p => body.NoEmpleado > 0 && p.NoEmpleado == body.NoEmpleado))
                    Ocupa(anterior, new PuestoActivacionDto { IdCatEstatusPuestoActivacion = Vacante });
                Ocupa(puesto, body);
                puesto.IdCatEstatusPuestoActivacion = Asignado;
                puesto.FechaEstatus = body.FechaEstatus ?? DateTime.Now;
                return new Response { Success = true, Message = $"Vacante {puesto.GclaveCompleta} asignada", Data = puesto };
            }
        }).RequireToken();

        // Stores the status, the observations and who set them.
        app.MapPost("api/PuestoActivacion/updatePuesto", (PuestoActivacionDto body, Store store) =>
        {
            lock (store)
            {
                var puesto = store.PuestosActivacion.FirstOrDefault(p => p.IdPuestoActivacion == body.IdPuestoActivacion);
                if (puesto is null) return new Response { Success = false, Message = "El puesto no existe" };
                puesto.IdCatEstatusPuestoActivacion = body.IdCatEstatusPuestoActivacion;
                puesto.Observaciones = body.Observaciones;
                puesto.IdUsuarioEstatusBy = body.IdUsuarioEstatusBy;
                puesto.FechaEstatus = body.FechaEstatus ?? DateTime.Now;
                return new Response { Success = true, Message = $"Puesto {puesto.GclaveCompleta} actualizado", Data = puesto };
            }
        }).RequireToken();

        // The vacancies of another activation, as the incapacity dialog lists them.
        app.MapGet("api/PuestoActivacion/getVacantesByIdAct/{id:int}", (int id, Store store) =>
        {
            lock (store)
                return Destino(store, id) ?? new Response
                {
                    Success = true,
                    Data = store.PuestosActivacion.Where(p => p.IdActivacion == id && p.IdCatEstatusPuestoActivacion == Vacante)
                        .Select(p => new VacanteDto { IdActivacion = p.IdActivacion, GCLAVECompleta = p.GclaveCompleta, Categoria = p.Categoria }).ToList()
                };
        }).RequireToken();

        // The positions of the activation that receives the kept collaborators.
        app.MapGet("api/Activacion/getPuestosVacantesInActivacion/{id:int}", (int id, Store store) =>
        {
            lock (store)
                return Destino(store, id) ?? new Response { Success = true, Data = store.PuestosActivacion.Where(p => p.IdActivacion == id).ToList() };
        }).RequireToken();

        // A termination request for each listed position, kept with the Formato de Baja ones (so Bajas
        // Realizadas lists it) under "Término de contrato / Fin de proyecto"; Data is the xlsx of them in base64.
        app.MapPost("api/SolicitudBaja/RealizaBajaMasivas", (List<PuestoActivacionDto> body, HttpContext ctx, Store store) =>
        {
            lock (store)
            {
                var noEmpleado = Auth.Empleado(ctx);
                var usuario = store.Usuarios.FirstOrDefault(u => u.NoEmpleado == noEmpleado);
                var solicitante = store.PuestosEmpleado.FirstOrDefault(e => e.NoEmpleado == noEmpleado);
                var sub = store.CatTerminacionSubMotivos.FirstOrDefault(s => s.Descripcion == "Fin de proyecto");
                var motivo = store.CatTerminacionMotivos.FirstOrDefault(m => m.IdCatTerminacionMotivo == sub?.IdCatTerminacionMotivo);
                var bajas = store.PuestosActivacion.Where(p => body.Any(b => b.IdPuestoActivacion == p.IdPuestoActivacion) && p.NoEmpleado != null).ToList();
                if (bajas.Count == 0) return new Response { Success = false, Message = "No hay colaboradores para dar de baja" };
                foreach (var p in bajas)
                {
                    p.IdCatEstatusPuestoActivacion = (int)PuestoActivacionEstatus.SolicitudBaja;
                    p.Observaciones = "Baja masiva por cierre de la activación " + p.IdActivacion;
                    p.IdUsuarioEstatusBy = usuario?.IdUsuario;
                    p.FechaEstatus = DateTime.Now;
                    var empleado = store.PuestosEmpleado.FirstOrDefault(e => e.NoEmpleado == p.NoEmpleado);
                    if (empleado is not null) empleado.Baja = true;
                    if (store.SolicitudesBaja.Any(s => s.NumeroEmpleado == p.NoEmpleado)) continue;
                    store.SolicitudesBaja.Add(new FormatoBajaDto
                    {
                        IdFormatoBaja = store.SolicitudesBaja.Select(s => s.IdFormatoBaja).DefaultIfEmpty().Max() + 1,
                        NumeroEmpleado = p.NoEmpleado.Value,
                        Unidad = solicitante?.CostosD,
                        NombreSolicitante = usuario?.Nombre,
                        PuestoSolicitante = solicitante?.Puesto,
                        FechaSolicitudBaja = DateTime.Today,
                        FechaBajaReal = DateTime.Today,
                        NombrePersonalBaja = $"{p.NombresPersonal} {p.ApaternoPersonal} {p.AmaternoPersonal}",
                        PuestoBaja = store.Activaciones.SelectMany(a => a.detallePosiciones).FirstOrDefault(d => d.IdActivacionDetalle == p.IdActivacionDetalle)?.PosicionDescripcion,
                        GClave = p.GclaveCompleta,
                        IdCatTerminacionSubMotivo = sub?.IdCatTerminacionSubMotivo ?? 0,
                        DescripcionTipoTerminacion = store.CatTiposTerminacion.FirstOrDefault(t => t.IdCatTipoTerminacion == motivo?.IdCatTipoTerminacion)?.Descripcion,
                        DescripcionMotivoTerminacion = motivo?.Descripcion,
                        DescripcionSubMotivoTerminacion = sub?.Descripcion,
                        JustificacionBaja = p.Observaciones
                    });
                }
                return new Response { Success = true, Message = $"{bajas.Count} bajas realizadas", Data = ReporteBajas(bajas) };
            }
        }).RequireToken();

        app.MapPost("api/Activacion/cancelActivacion", (ActivacionDto body, Store store) =>
        {
            lock (store)
            {
                var activacion = store.Activaciones.FirstOrDefault(a => a.IdActivacion == body.IdActivacion);
                if (activacion is null) return Results.NotFound();
                activacion.IdCatEstatusActivacion = Store.ActivacionCancelada;
                return Results.Ok(new Response { Success = true, Message = $"Activación {activacion.IdActivacion} cancelada", Data = activacion });
            }
        }).RequireToken();
    }

    /// <summary>Why an activation can't receive people (missing or cancelled), or null when it can.</summary>
    static Response Destino(Store store, int id)
    {
        var activacion = store.Activaciones.FirstOrDefault(a => a.IdActivacion == id);
        return activacion is null ? new Response { Success = false, Message = $"No existe la activación con folio {id}" }
            : activacion.IdCatEstatusActivacion == Store.ActivacionCancelada ? new Response { Success = false, Message = $"La activación {id} está cancelada" }
            : null;
    }

    /// <summary>Puts the person's data of <paramref name="de"/> on the position (an empty one clears it).</summary>
    static void Ocupa(PuestoActivacion p, PuestoActivacionDto de)
    {
        p.IdCatEstatusPuestoActivacion = de.IdCatEstatusPuestoActivacion;
        p.NoEmpleado = de.NoEmpleado;
        p.NoEmpledoStr = de.NoEmpleado?.ToString();
        p.NombresPersonal = de.NombresPersonal;
        p.ApaternoPersonal = de.ApaternoPersonal;
        p.AmaternoPersonal = de.AmaternoPersonal;
        p.FechaNacimientoPersonal = de.FechaNacimientoPersonal;
        p.DomicilioPersonal = de.DomicilioPersonal;
        p.CodigoPostal = de.CodigoPostal;
        p.CveImssPesonal = de.CveImssPesonal;
        p.Rfcpersonal = de.Rfcpersonal;
        p.Telefono = de.Telefono;
        p.Telefono2 = de.Telefono2;
        p.TotalHijos = de.TotalHijos;
        p.CreditoInfonavit = de.CreditoInfonavit;
        p.Email = de.Email;
        p.FechaEstatus = DateTime.Now;
    }

    static string ReporteBajas(List<PuestoActivacion> bajas)
    {
        using var libro = new XLWorkbook();
        var hoja = libro.Worksheets.Add("Bajas");
        string[] titulos = { "Folio Activación", "GCLAVE", "Categoría", "No Empleado", "Nombre", "RFC", "Fecha de Baja" };
        for (var c = 0; c < titulos.Length; c++) hoja.Cell(1, c + 1).Value = titulos[c];
        for (var i = 0; i < bajas.Count; i++)
        {
            var p = bajas[i];
            hoja.Cell(i + 2, 1).Value = p.IdActivacion;
            hoja.Cell(i + 2, 2).Value = p.GclaveCompleta;
            hoja.Cell(i + 2, 3).Value = p.Categoria;
            hoja.Cell(i + 2, 4).Value = p.NoEmpleado;
            hoja.Cell(i + 2, 5).Value = $"{p.NombresPersonal} {p.ApaternoPersonal} {p.AmaternoPersonal}";
            hoja.Cell(i + 2, 6).Value = p.Rfcpersonal;
            hoja.Cell(i + 2, 7).Value = p.FechaEstatus?.ToString("dd/MM/yyyy");
        }
        hoja.Row(1).Style.Font.Bold = true;
        hoja.Columns().AdjustToContents();
        using var ms = new MemoryStream();
        libro.SaveAs(ms);
        return Convert.ToBase64String(ms.ToArray());
    }
}
