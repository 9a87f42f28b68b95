// Stand-in for the missing API server: position levels and the positions (categories) of each
// product account, requested, approved, edited, (de)activated and deleted.
using ControlRH.Shared.Dto;
using static ControlRH.Server.EstructuraEndpoints;

namespace ControlRH.Server;

public static class SolicitudCatEndpoints
{
    public static void MapSolicitudCat(this IEndpointRouteBuilder app)
    {
        app.MapGet("api/Evdania/obtenerNivelesPuestoEvdania", (Store store) =>
        {
            lock (store) return Ok(store.NivelesPuesto.ToList());
        }).RequireToken();

        // Approved positions (with a category), active or not, so they can be switched on again.
        app.MapGet("api/CatPuesto/obtenerPuestosbyCuentaProducto/{id:int}", (int id, Store store) =>
        {
            lock (store) return Ok(store.Puestos.Where(p => p.IdCatCuentaProducto == id && !string.IsNullOrEmpty(p.Categoria)).ToList());
        }).RequireToken();

        // Requests still waiting for a category.
        app.MapGet("api/CatPuesto/obtenerSolicitadosbyCuentaProducto/{id:int}", (int id, Store store) =>
        {
            lock (store) return Ok(store.Puestos.Where(p => p.IdCatCuentaProducto == id && string.IsNullOrEmpty(p.Categoria)).ToList());
        }).RequireToken();

        // Whether no position holds the category yet.
        app.MapGet("api/CatPuesto/validateCategoria/{categoria}", (string categoria, Store store) =>
        {
            lock (store) return Ok(!store.Puestos.Any(p => string.Equals(p.Categoria, categoria, StringComparison.OrdinalIgnoreCase)));
        }).RequireToken();

        // Id 0 files a new request under its product account; any other id updates that position
        // (approval, edit or switch) and keeps its product account. A category is held by one
        // position only.
        app.MapPost("api/CatPuesto/crearPuestoCategoria", (CatPuestoDto body, Store store) =>
        {
            lock (store)
            {
                var actual = store.Puestos.FirstOrDefault(p => p.IdCatPuesto == body.IdCatPuesto);
                if (body.IdCatPuesto != 0 && actual is null) return Rechazo("El puesto no existe");
                if (!string.IsNullOrEmpty(body.Categoria) && store.Puestos.Any(p => p.IdCatPuesto != body.IdCatPuesto && string.Equals(p.Categoria, body.Categoria, StringComparison.OrdinalIgnoreCase)))
                    return Rechazo($"La categoria {body.Categoria} ya está asignada");
                var cuenta = store.CuentasProducto.FirstOrDefault(c => c.IdCatCuentaProducto == (actual?.IdCatCuentaProducto ?? body.IdCatCuentaProducto));
                if (cuenta is null) return Rechazo("La cuenta producto no existe");
                body.IdCatCuentaProducto = cuenta.IdCatCuentaProducto;
                body.NombreCuentaProducto = cuenta.Cuenta;
                body.NombreNivelesPuesto = store.NivelesPuesto.FirstOrDefault(n => n.Id == body.Evdania_NivelesPuestoId)?.Name;
                body.Categoria ??= "";
                body.Ayudas ??= false;
                body.Premios ??= false;
                body.ApoyoAdicional ??= false;
                body.PrimaDominical ??= false;
                if (actual is null)
                {
                    body.IdCatPuesto = store.Puestos.Select(p => p.IdCatPuesto).DefaultIfEmpty().Max() + 1;
                    store.Puestos.Add(body);
                    return Guardado($"Solicitud de puesto {body.DescripcionPublica} enviada");
                }
                store.Puestos[store.Puestos.IndexOf(actual)] = body;
                return Guardado($"Puesto {body.Categoria} {body.Puesto} guardado");
            }
        }).RequireToken();

        app.MapPost("api/CatPuesto/deletePuestoCategoria", (CatPuestoDto body, Store store) =>
        {
            lock (store)
            {
                var puesto = store.Puestos.FirstOrDefault(p => p.IdCatPuesto == body.IdCatPuesto);
                if (puesto is null) return Rechazo("El puesto no existe");
                store.Puestos.Remove(puesto);
                return Guardado($"Solicitud de puesto {puesto.DescripcionPublica} eliminada");
            }
        }).RequireToken();
    }
}
