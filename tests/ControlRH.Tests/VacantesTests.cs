using AngleSharp.Dom;
using Bunit;
using ControlRH.Client.Components;
using ControlRH.Shared.Dto;
using ControlRH.Shared.LoginDtos;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Radzen;
using Radzen.Blazor;
using Xunit;

namespace ControlRH.Tests;

public class VacantesTests : PageTest
{
    IRenderedComponent<RadzenComponents> dialogs;
    UsuarioPODto usr;

    /// <summary>Opens the dialog as the dashboard does; the task ends with what the dialog closes with.</summary>
    async Task<Task<dynamic>> Abre<T>(string titulo, string espera, params (string, object)[] parametros) where T : ComponentBase
    {
        usr ??= await SignIn("rhtotal");
        dialogs ??= Render<RadzenComponents>();
        var dialogo = Services.GetRequiredService<DialogService>();
        var valores = parametros.Prepend(("Usr", usr)).ToDictionary(p => p.Item1, p => p.Item2);
        Task<dynamic> cierre = null;
        await dialogs.InvokeAsync(() => { cierre = dialogo.OpenAsync<T>(titulo, valores, new DialogOptions { Width = "800px" }); });
        dialogs.WaitForAssertion(() => Assert.Contains(espera, dialogs.Markup), TimeSpan.FromSeconds(10));
        return cierre;
    }

    /// <summary>A copy of a stored position, as the grid holds it.</summary>
    PuestoActivacionDto Puesto(int id) =>
        JsonConvert.DeserializeObject<PuestoActivacionDto>(JsonConvert.SerializeObject(Store.PuestosActivacion.Single(p => p.IdPuestoActivacion == id)));

    IElement Boton(string texto) => dialogs.FindAll("button").First(b => b.TextContent.Contains(texto));

    [Fact]
    public async Task AsignarVacante_ConUnaAlta()
    {
        var cierre = await Abre<FormatoAsignarVacante>("Asignar", "María Fernanda", ("vacante4Cubrir", Puesto(4)));
        Assert.DoesNotContain("Ricardo", dialogs.Markup);

        dialogs.Find("#search").Input("HERJ");
        dialogs.WaitForAssertion(() => Assert.DoesNotContain("María Fernanda", dialogs.Markup));
        Boton("Asignar").Click();
        dialogs.WaitForAssertion(() => Assert.Contains("HERJ880704LK9", dialogs.Markup));
        Boton("Confirmar").Click();

        PuestoActivacionDto asignado = await cierre.WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal((3002, "José"), (asignado.NoEmpleado, asignado.NombresPersonal));
        var puesto = Store.PuestosActivacion.Single(p => p.IdPuestoActivacion == 4);
        Assert.Equal((3002, 5, 64010), (puesto.NoEmpleado, puesto.IdCatEstatusPuestoActivacion, puesto.CodigoPostal));
    }
}
