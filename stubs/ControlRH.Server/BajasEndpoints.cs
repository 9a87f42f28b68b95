// Stand-in for the missing API server: Formato de Baja (requester, employee's position, termination
// catalogues, saving a request with its xlsx report) and the list of terminations.
using ClosedXML.Excel;
using ControlRH.Shared.Dto;
using ControlRH.Shared.Tools;

namespace ControlRH.Server;

public static class BajasEndpoints
{
    public static void MapBajas(this IEndpointRouteBuilder app)
    {
        app.MapGet("api/SolicitudBaja/BuscaEmpleado/{noEmpleado:int}", (int noEmpleado, Store store) =>
        {
            lock (store)
            {
                var e = store.PuestosEmpleado.FirstOrDefault(p => p.NoEmpleado == noEmpleado);
                return JsonONull(e is null ? null : new AltumDto { Costos_D = e.CostosD, Nombre = e.Nombre, Paterno = e.Paterno, Materno = e.Materno, Puesto = e.Puesto });
            }
        }).RequireToken();

        // Not found and already terminated both answer JSON null.
        app.MapGet("api/PuestoActivacion/BuscaEmpleadoPuestoActivacion/{noEmpleado:int}", (int noEmpleado, Store store) =>
        {
            lock (store)
            {
                var e = store.PuestosEmpleado.FirstOrDefault(p => p.NoEmpleado == noEmpleado && !p.Baja);
                return JsonONull(e is null ? null : new PuestoActivacionBajaDto
                {
                    NoEmpleado = e.NoEmpleado, NombresPersonal = e.Nombre, APaternoPersonal = e.Paterno, AMaternoPersonal = e.Materno,
                    Puesto = e.Puesto, GCLAVE = e.GClave, consecutivo_GCLAVE = e.ConsecutivoGClave
                });
            }
        }).RequireToken();

        app.MapGet("api/CatTipoTerminacion/ObtieneListaTipoTerminacion", (Store store) =>
        {
            lock (store) return Lista(store.CatTiposTerminacion.ToList());
        }).RequireToken();

        app.MapGet("api/CatTerminacionMotivo/ObtieneListaTerminacionMotivoPorId/{idTipo:int}", (int idTipo, Store store) =>
        {
            lock (store) return Lista(store.CatTerminacionMotivos.Where(m => m.IdCatTipoTerminacion == idTipo).ToList());
        }).RequireToken();

        app.MapGet("api/CatTerminacionSubMotivo/ObtieneListaTerminacionSubMotivoPorId/{idMotivo:int}", (int idMotivo, Store store) =>
        {
            lock (store) return Lista(store.CatTerminacionSubMotivos.Where(s => s.IdCatTerminacionMotivo == idMotivo).ToList());
        }).RequireToken();

        app.MapPost("api/SolicitudBaja/GuardaNuevaBaja", (FormatoBajaDto baja, Store store) =>
        {
            lock (store)
            {
                var puesto = store.PuestosEmpleado.FirstOrDefault(p => p.NoEmpleado == baja.NumeroEmpleado);
                if (puesto is null)
                    return new Response { Success = false, Message = $"No existe el empleado {baja.NumeroEmpleado}" };
                if (puesto.Baja || store.SolicitudesBaja.Any(s => s.NumeroEmpleado == baja.NumeroEmpleado))
                    return new Response { Success = false, Message = $"El empleado {baja.NumeroEmpleado} ya tiene una baja" };

                var sub = store.CatTerminacionSubMotivos.FirstOrDefault(s => s.IdCatTerminacionSubMotivo == baja.IdCatTerminacionSubMotivo);
                var motivo = store.CatTerminacionMotivos.FirstOrDefault(m => m.IdCatTerminacionMotivo == sub?.IdCatTerminacionMotivo);
                baja.DescripcionSubMotivoTerminacion = sub?.Descripcion;
                baja.DescripcionMotivoTerminacion = motivo?.Descripcion;
                baja.DescripcionTipoTerminacion = store.CatTiposTerminacion.FirstOrDefault(t => t.IdCatTipoTerminacion == motivo?.IdCatTipoTerminacion)?.Descripcion;
                baja.IdFormatoBaja = store.SolicitudesBaja.Select(s => s.IdFormatoBaja).DefaultIfEmpty().Max() + 1;
                store.SolicitudesBaja.Add(baja);
                puesto.Baja = true;
                return new Response { Success = true, Message = "Baja guardada", Data = ReporteBaja(baja) };
            }
        }).RequireToken();

        app.MapGet("api/GClave/ObtieneListaBajaAync", (Store store) =>
        {
            lock (store) return store.SolicitudesBaja.ToList();
        }).RequireToken();
    }

    /// <summary>"Not found" is 200 with the JSON null (Results.Json(null) would send an empty body).</summary>
    static IResult JsonONull(object valor) => valor is null ? Results.Content("null", "application/json") : Results.Json(valor);

    static Response Lista<T>(List<T> datos) => new() { Success = true, Data = datos };

    static string Si(bool valor) => valor ? "Sí" : "No";

    /// <summary>The termination request as an xlsx (one label/value row per field), in base64.</summary>
    static string ReporteBaja(FormatoBajaDto b)
    {
        var filas = new (string, object)[]
        {
            ("Folio de Baja", b.IdFormatoBaja), ("Unidad", b.Unidad), ("Nombre del Solicitante", b.NombreSolicitante),
            ("Puesto del Solicitante", b.PuestoSolicitante), ("Fecha Solicitud Baja", b.FechaSolicitudBaja.ToString("dd/MM/yyyy")),
            ("Número de Empleado", b.NumeroEmpleado), ("Nombre del Personal de Baja", b.NombrePersonalBaja), ("Puesto de Baja", b.PuestoBaja),
            ("Fecha de Baja Real", b.FechaBajaReal.ToString("dd/MM/yyyy")), ("Tipo de Terminación", b.DescripcionTipoTerminacion),
            ("Motivo de la Baja", b.DescripcionMotivoTerminacion), ("Submotivo de la Baja", b.DescripcionSubMotivoTerminacion),
            ("Justificación de la Baja", b.JustificacionBaja),
            ("Entregó Uniformes", Si(b.EntregoUniformes)), ("Especificar", b.EspecificarEU),
            ("Entregó Herramientas de Trabajo", Si(b.EntregoHerramientasTrabajo)), ("Especificar", b.EspecificarEHT),
            ("Entregó Material Promocional", Si(b.EntregoMaterialPromocional)), ("Especificar", b.EspecificarEMP),
            ("Entregó Artículos Promocionales", Si(b.EntregoArticulosPromocionales)), ("Especificar", b.EspecificarEAP),
            ("Adeudos ante la Empresa", Si(b.AdeudosAnteEmpresa)), ("Se debe Incentivo", Si(b.DebeIncentivo)),
            ("Número de Folio", b.NumeroFolio), ("Fondo Fijo", Si(b.FondoFijo)), ("Remesa", Si(b.Remesa)),
            ("Se Libera Finiquito", Si(b.SeLiberaFiniquito)), ("Observaciones", b.Observaciones),
            ("GClave", b.GClave), ("Se Cubre la Vacante", Si(b.SeCubreVacante))
        };
        using var libro = new XLWorkbook();
        var hoja = libro.Worksheets.Add("Baja");
        hoja.Cell(1, 1).Value = "Formato de Baja";
        hoja.Cell(1, 1).Style.Font.Bold = true;
        for (var i = 0; i < filas.Length; i++)
        {
            hoja.Cell(i + 3, 1).Value = filas[i].Item1;
            hoja.Cell(i + 3, 2).Value = XLCellValue.FromObject(filas[i].Item2);
        }
        hoja.Columns().AdjustToContents();
        using var flujo = new MemoryStream();
        libro.SaveAs(flujo);
        return Convert.ToBase64String(flujo.ToArray());
    }
}
