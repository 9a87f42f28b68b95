// Stand-in for the missing API server: the dashboard's activations grid.
// The client's services send a bearer token on all of these.
using ControlRH.Shared.Tools;

namespace ControlRH.Server;

public static class ActivacionEndpoints
{
    public static void MapActivacion(this IEndpointRouteBuilder app)
    {
        Lista(app, "api/DashboardPO/getDashActivaciones", s => s.Activaciones.OrderByDescending(a => a.IdActivacion));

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
}
