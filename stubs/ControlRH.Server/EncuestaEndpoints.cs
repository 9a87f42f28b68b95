// Stand-in for the missing API server: exit-survey links and the exit survey (ServiceEncuestaSalida).
using ControlRH.Shared.Dto;
using ControlRH.Shared.Tools;

namespace ControlRH.Server;

public static class EncuestaEndpoints
{
    static IResult Ok(object data) => Results.Ok(new Response { Success = true, Data = data });
    static IResult Falla(string mensaje) => Results.Ok(new Response { Success = false, Message = mensaje });

    /// <summary>A page of rows; -1 as page or size means every row.</summary>
    static List<GridLinkEncuestaSalidaDto> Pagina(Store store, IEnumerable<LinkEncuestaSalidumDto> links, int numpagina, int numregistros) =>
        (numpagina < 1 || numregistros < 1 ? links : links.Skip((numpagina - 1) * numregistros).Take(numregistros))
            .Select(store.FilaLink).ToList();

    public static void MapEncuesta(this IEndpointRouteBuilder app)
    {
        var api = app.MapGroup("api/EncuestaSalida").RequireToken();

        // The latest termination of the employee number.
        api.MapGet("BuscarEmpleado/{numEmpleado:int}", (int numEmpleado, Store store) =>
        {
            lock (store)
            {
                var baja = store.BajasEncuesta.Where(b => b.NumeroEmpleado == numEmpleado).MaxBy(b => b.IdFormatoBaja);
                if (baja is null) return Falla($"No existe una baja para el número de empleado {numEmpleado}");
                return Ok(new FormatoBajaSmallDto
                {
                    IdFormatoBaja = baja.IdFormatoBaja,
                    Unidad = baja.Unidad,
                    NombrePersonalBaja = baja.NombreCompleto,
                    PuestoBaja = baja.Puesto,
                    FechaSolicitudBaja = baja.FechaSolicitudBaja,
                    sTipoBaja = baja.TipoBaja,
                    sMotivoBaja = $"{baja.MotivoBaja} / {baja.SubMotivoBaja}",
                    JustificacionBaja = baja.JustificacionBaja
                });
            }
        });

        api.MapGet("BuscarEmpleadoId/{idSolicitudBaja:int}", (int idSolicitudBaja, Store store) =>
        {
            lock (store)
            {
                var baja = store.BajasEncuesta.FirstOrDefault(b => b.IdFormatoBaja == idSolicitudBaja);
                if (baja is null) return Falla("No existe la baja de este link");
                return Ok(new DatosEmpleadoDto
                {
                    empleado = baja.NumeroEmpleado,
                    paterno = baja.Paterno,
                    materno = baja.Materno,
                    nombre = baja.Nombre,
                    puesto = baja.Puesto,
                    Nombre_Ultimo_Jefe = baja.JefeInmediato,
                    fecha_alta = baja.FechaAlta,
                    costos_d = baja.Area,
                    region_d = baja.Localidad,
                    fechaSolictudBaja = baja.FechaSolicitudBaja
                });
            }
        });

        // The link of a termination; none yet is a business error the page turns into "Generar Link".
        api.MapGet("BuscarLink/{idSolicitudBaja:int}", (int idSolicitudBaja, Store store) =>
        {
            lock (store)
            {
                var link = store.LinksEncuesta.FirstOrDefault(l => l.IdSolicitudBaja == idSolicitudBaja);
                return link is null ? Falla("La baja aún no tiene un link de encuesta, puede generarlo") : Ok(link);
            }
        });

        api.MapGet("BuscarIdLink/{idLink:int}", (int idLink, Store store) =>
        {
            lock (store)
            {
                var link = store.LinksEncuesta.FirstOrDefault(l => l.IdLink == idLink);
                return link is null ? Falla($"No existe el link {idLink}") : Ok(link);
            }
        });

        // The survey page's lookup: an expired link that was never used is refused.
        api.MapGet("BuscarLinkToken/{token?}", (string token, Store store) =>
        {
            lock (store)
            {
                var link = store.LinksEncuesta.FirstOrDefault(l => token != null && l.Token == token);
                if (link is null) return Falla("El link de la encuesta no existe");
                if (!link.Usado && link.FechaVigencia < DateTime.Now) return Falla($"El link caducó el día {link.FechaVigencia}");
                return Ok(link);
            }
        });

        // Creates the termination's link, or renews the existing one (IdLink > 0).
        api.MapPost("InsertaLink", (LinkEncuestaSalidumDto dto, Store store) =>
        {
            lock (store)
            {
                if (dto.IdLink > 0)
                {
                    var link = store.LinksEncuesta.FirstOrDefault(l => l.IdLink == dto.IdLink);
                    if (link is null) return Falla($"No existe el link {dto.IdLink}");
                    if (link.Usado) return Falla($"El link ya fue usado el día {link.FechaUso}");
                    link.Link = dto.Link;
                    link.Token = dto.Token;
                    link.FechaCreacion = dto.FechaCreacion;
                    link.FechaVigencia = dto.FechaVigencia;
                    return Ok(link);
                }
                if (!store.BajasEncuesta.Any(b => b.IdFormatoBaja == dto.IdSolicitudBaja)) return Falla("No existe la baja del link");
                if (store.LinksEncuesta.Any(l => l.IdSolicitudBaja == dto.IdSolicitudBaja)) return Falla("La baja ya tiene un link");
                dto.IdLink = store.LinksEncuesta.Select(l => l.IdLink).DefaultIfEmpty().Max() + 1;
                dto.Usado = false;
                dto.FechaUso = null;
                store.LinksEncuesta.Add(dto);
                return Ok(dto);
            }
        });

        // Stores the answers and marks the link used.
        api.MapPost("GrabaEncuesta", (EncuestaSalidaDto dto, Store store) =>
        {
            lock (store)
            {
                var link = store.LinksEncuesta.FirstOrDefault(l => l.IdLink == dto.IdLink);
                if (link is null) return Falla("El link de la encuesta no existe");
                if (link.Usado) return Falla($"El link ya fue usado el día {link.FechaUso}");
                if (link.FechaVigencia < DateTime.Now) return Falla($"El link caducó el día {link.FechaVigencia}");
                dto.IdFormatoBaja = link.IdSolicitudBaja;
                store.EncuestasSalida.Add(dto);
                link.Usado = true;
                link.FechaUso = DateTime.Now;
                return Ok(dto);
            }
        });

        // Unused links still valid; with an employee number, every link of that employee.
        api.MapGet("GridLinkEncuesta/{numpagina:int}/{numregistros:int}/{opc:int}/{numero:int}", (int numpagina, int numregistros, int opc, int numero, Store store) =>
        {
            lock (store)
            {
                var links = numero != 0
                    ? store.LinksEncuesta.Where(l => store.FilaLink(l).NumeroEmpleado == numero)
                    : store.LinksEncuesta.Where(l => !l.Usado && l.FechaVigencia >= DateTime.Now);
                return Ok(Pagina(store, links, numpagina, numregistros));
            }
        });

        // Unused links past their validity.
        api.MapGet("GridLinkCaduco/{numpagina:int}/{numregistros:int}/{opc:int}/{numero:int}", (int numpagina, int numregistros, int opc, int numero, Store store) =>
        {
            lock (store)
            {
                var links = store.LinksEncuesta.Where(l => !l.Usado && l.FechaVigencia < DateTime.Now
                    && (numero == 0 || store.FilaLink(l).NumeroEmpleado == numero));
                return Ok(Pagina(store, links, numpagina, numregistros));
            }
        });

        api.MapGet("GridLinkUsado/{numpagina:int}/{numregistros:int}", (int numpagina, int numregistros, Store store) =>
        {
            lock (store)
            {
                return Ok(Pagina(store, store.LinksEncuesta.Where(l => l.Usado), numpagina, numregistros));
            }
        });

        // Stores the new validity date of a link.
        api.MapPost("UpdateLink", (GridLinkEncuestaSalidaDto dto, Store store) =>
        {
            lock (store)
            {
                var link = store.LinksEncuesta.FirstOrDefault(l => l.IdLink == dto.IdLink);
                if (link is null) return Falla($"No existe el link {dto.IdLink}");
                if (link.Usado) return Falla($"El link ya fue usado el día {link.FechaUso}");
                link.FechaVigencia = dto.FechaVigencia;
                return Ok(store.FilaLink(link));
            }
        });
    }
}
