// Stand-in for the missing API server: general clients, general accounts and product accounts.
using ControlRH.Shared.Dto;
using ControlRH.Shared.Tools;

namespace ControlRH.Server;

public static class EstructuraEndpoints
{
    internal static IResult Ok(object data) => Results.Ok(new Response { Success = true, Message = "OK", Data = data });
    internal static IResult Guardado(string message) => Results.Ok(new Response { Success = true, Message = message, Data = null });
    internal static IResult Rechazo(string message) => Results.Ok(new Response { Success = false, Message = message, Data = null });

    public static void MapEstructura(this IEndpointRouteBuilder app)
    {
        app.MapGet("api/ClientesGenerales/getClientesGenerales", (Store store) =>
        {
            lock (store) return Ok(store.ClientesGenerales.ToList());
        }).RequireToken();

        // Id 0 creates the client with a new id; any other id renames it and sets its flag
        // (the Evdania folder name is fixed once created).
        app.MapPost("api/ClientesGenerales/updateClienteGeneral", (CatClienteGeneralDto body, Store store) =>
        {
            lock (store)
            {
                if (body.IdCatClienteGeneral == 0)
                {
                    body.IdCatClienteGeneral = store.ClientesGenerales.Select(c => c.IdCatClienteGeneral).DefaultIfEmpty().Max() + 1;
                    body.isActive ??= true;
                    store.ClientesGenerales.Add(body);
                    return Guardado($"Cliente general {body.NombreCliente} creado");
                }
                var cliente = store.ClientesGenerales.FirstOrDefault(c => c.IdCatClienteGeneral == body.IdCatClienteGeneral);
                if (cliente is null) return Rechazo("El cliente general no existe");
                cliente.NombreCliente = body.NombreCliente;
                cliente.isActive = body.isActive ?? cliente.isActive;
                return Guardado($"Cliente general {cliente.NombreCliente} actualizado");
            }
        }).RequireToken();

        app.MapPost("api/CuentasGenerales/getCuentasGeneralesAdmin", (CatClienteGeneralDto body, Store store) =>
        {
            lock (store) return Ok(store.CuentasGenerales.Where(c => c.IdCatClienteGeneral == body?.IdCatClienteGeneral).ToList());
        }).RequireToken();

        // The dropdowns of the other pages list only the active accounts of the posted client.
        app.MapPost("api/CuentasGenerales/getCuentasGenerales", (CatClienteGeneralDto body, Store store) =>
        {
            lock (store) return Ok(store.CuentasGenerales.Where(c => c.IdCatClienteGeneral == body?.IdCatClienteGeneral && c.IsActive == true).ToList());
        }).RequireToken();

        // Id 0 creates the account under the posted client; any other id keeps its client.
        app.MapPost("api/CuentasGenerales/updateCuentaGeneral", (CatCuentaGeneralDto body, Store store) =>
        {
            lock (store)
            {
                if (body.IdCatCuentaGeneral == 0)
                {
                    if (!store.ClientesGenerales.Any(c => c.IdCatClienteGeneral == body.IdCatClienteGeneral)) return Rechazo("El cliente general no existe");
                    body.IdCatCuentaGeneral = store.CuentasGenerales.Select(c => c.IdCatCuentaGeneral).DefaultIfEmpty().Max() + 1;
                    body.IsActive ??= true;
                    store.CuentasGenerales.Add(body);
                    return Guardado($"Cuenta general {body.NombreCuenta} creada");
                }
                var cuenta = store.CuentasGenerales.FirstOrDefault(c => c.IdCatCuentaGeneral == body.IdCatCuentaGeneral);
                if (cuenta is null) return Rechazo("La cuenta general no existe");
                cuenta.NombreCuenta = body.NombreCuenta;
                cuenta.CuentaUEN = body.CuentaUEN;
                cuenta.IsActive = body.IsActive ?? cuenta.IsActive;
                return Guardado($"Cuenta general {cuenta.NombreCuenta} actualizada");
            }
        }).RequireToken();

        app.MapPost("api/CuentaProducto/getCuentasProductoAdmin", (CatCuentaGeneralDto body, Store store) =>
        {
            lock (store) return Ok(store.CuentasProducto.Where(c => c.IdCatCuentaGeneral == body?.IdCatCuentaGeneral).ToList());
        }).RequireToken();

        app.MapPost("api/CuentaProducto/getCuentasProducto", (CatCuentaGeneralDto body, Store store) =>
        {
            lock (store) return Ok(store.CuentasProducto.Where(c => c.IdCatCuentaGeneral == body?.IdCatCuentaGeneral && c.IsActive == true).ToList());
        }).RequireToken();

        // Id 0 creates the product account under the posted general account; any other id keeps it.
        app.MapPost("api/CuentaProducto/updateCuentaProducto", (CuentaProductoDto body, Store store) =>
        {
            lock (store)
            {
                if (body.IdCatCuentaProducto == 0)
                {
                    if (!store.CuentasGenerales.Any(c => c.IdCatCuentaGeneral == body.IdCatCuentaGeneral)) return Rechazo("La cuenta general no existe");
                    body.IdCatCuentaProducto = store.CuentasProducto.Select(c => c.IdCatCuentaProducto).DefaultIfEmpty().Max() + 1;
                    body.IsActive ??= true;
                    store.CuentasProducto.Add(body);
                    return Guardado($"Cuenta producto {body.Cuenta} creada");
                }
                var cuenta = store.CuentasProducto.FirstOrDefault(c => c.IdCatCuentaProducto == body.IdCatCuentaProducto);
                if (cuenta is null) return Rechazo("La cuenta producto no existe");
                cuenta.Cuenta = body.Cuenta;
                cuenta.IsActive = body.IsActive ?? cuenta.IsActive;
                return Guardado($"Cuenta producto {cuenta.Cuenta} actualizada");
            }
        }).RequireToken();
    }
}
