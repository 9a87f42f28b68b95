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

        dialogs.Find("#search").Input("HERJX");
        dialogs.WaitForAssertion(() => Assert.DoesNotContain("José", dialogs.Markup));
        dialogs.Find("#search").Input("HERJ");
        dialogs.WaitForAssertion(() => Assert.Contains("José", dialogs.Markup));
        Assert.DoesNotContain("María Fernanda", dialogs.Markup);
        Boton("Asignar").Click();
        dialogs.WaitForAssertion(() => Assert.Contains("HERJ880704LK9", dialogs.Markup));
        Boton("Confirmar").Click();

        PuestoActivacionDto asignado = await cierre.WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal((4002, "José"), (asignado.NoEmpleado, asignado.NombresPersonal));
        var puesto = Store.PuestosActivacion.Single(p => p.IdPuestoActivacion == 4);
        Assert.Equal((4002, 5, 64010), (puesto.NoEmpleado, puesto.IdCatEstatusPuestoActivacion, puesto.CodigoPostal));
    }

    /// <summary>Opens the incapacity dialog on Luis (position 3 of activation 2) and writes the reasons.</summary>
    async Task<Task<dynamic>> AbreIncapacidad()
    {
        var cierre = await Abre<FormatoIncapacidad>("Incapacidad", "RAVL900101AB1", ("puesto4incapacidad", Puesto(3)),
            ("_activacionOrigen", Store.Activaciones.Single(a => a.IdActivacion == 2)));
        dialogs.Find("textarea").Change("Incapacidad permanente");
        return cierre;
    }

    void Folio(int folio, string espera)
    {
        dialogs.Find("input.rz-inputtext, .rz-numeric input").Change(folio.ToString());
        dialogs.WaitForAssertion(() => Assert.Contains(espera, dialogs.Markup));
    }

    void GClave(string gclave) => dialogs.FindAll("li").First(li => li.TextContent.Trim() == gclave).Click();

    bool ConfirmarActivo => !Boton("Confirmar").HasAttribute("disabled");

    [Fact]
    public async Task Incapacidad_SolicitaLaBajaYNombraLaVacante()
    {
        var cierre = await AbreIncapacidad();
        Folio(1, "MTYPRO-1");
        GClave("MTYPRO-2");
        dialogs.WaitForAssertion(() => Assert.True(ConfirmarActivo));
        Boton("Confirmar").Click();

        PuestoActivacionDto puesto = await cierre.WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal(10, puesto.IdCatEstatusPuestoActivacion);
        var guardado = Store.PuestosActivacion.Single(p => p.IdPuestoActivacion == 3);
        Assert.Equal((10, "Motivos: Incapacidad permanente,Folio: 1,GClave: MTYPRO-2", 1),
            (guardado.IdCatEstatusPuestoActivacion, guardado.Observaciones, guardado.IdUsuarioEstatusBy));
    }

    [Fact]
    public async Task Incapacidad_FolioPropioUOtraCategoria_SeRechazan()
    {
        await AbreIncapacidad();
        Folio(1, "MTYPRO-1");
        GClave("MTYPRO-1");
        dialogs.WaitForAssertion(() => Assert.True(ConfirmarActivo));
        Folio(2, "Folio de activación incorrecto");
        Assert.False(ConfirmarActivo);

        Folio(3, "MTYSUP-2");
        Assert.False(ConfirmarActivo);
        GClave("MTYSUP-2");
        dialogs.WaitForAssertion(() => Assert.Contains("Gclave Incorrecta", dialogs.Markup));
        Assert.False(ConfirmarActivo);
        Assert.Equal(5, Store.PuestosActivacion.Single(p => p.IdPuestoActivacion == 3).IdCatEstatusPuestoActivacion);
    }

    [Fact]
    public async Task ConservarColaboradores_ColocaLosConservadosDaDeBajaAlRestoYCancela()
    {
        var cierre = await Abre<FormatoConservarColab>("Conservar colaboradores", "Ana", ("_activacionInForm", Store.Activaciones.Single(a => a.IdActivacion == 3)));
        var excel = JSInterop.SetupModule("./scripts/DescargaExcel.js");
        dialogs.Find("li[aria-label='2101']").Click();
        dialogs.Find("button[title='Move all selected source items to target collection']").Click();
        Boton("Siguiente").Click();
        dialogs.Find("input[placeholder^='Ingrese el Folio']").Change("1");
        Boton("search").Click();
        dialogs.WaitForAssertion(() => Assert.Contains("MTYPRO-2", dialogs.Markup));
        Assert.False(ConfirmarActivo);
        Boton("how_to_reg").Click();
        dialogs.WaitForAssertion(() => dialogs.FindAll("li.rz-dropdown-item").Single(li => li.TextContent.Contains("2101 Ana")).Click());
        Boton("how_to_reg").Click();
        dialogs.WaitForAssertion(() => Assert.True(ConfirmarActivo));
        Boton("Confirmar").Click();

        await cierre.WaitAsync(TimeSpan.FromSeconds(10));
        var estatus = Store.PuestosActivacion.Where(p => p.IdActivacion == 3 || p.IdPuestoActivacion == 1)
            .ToDictionary(p => p.GclaveCompleta, p => (p.NoEmpleado, p.IdCatEstatusPuestoActivacion));
        Assert.Equal((2101, 5), estatus["MTYPRO-1"]);
        Assert.Equal((null, 1), estatus["MTYPRO-6"]);
        Assert.Equal((2102, 10), estatus["MTYPRO-7"]);
        Assert.Equal((2103, 10), estatus["MTYSUP-1"]);
        Assert.Equal(new[] { ("MTYPRO-7", "Fin de proyecto"), ("MTYSUP-1", "Fin de proyecto") },
            Store.SolicitudesBaja.Where(b => b.NumeroEmpleado is > 2100 and < 2200).Select(b => (b.GClave, b.DescripcionSubMotivoTerminacion)));
        Assert.Equal(ControlRH.Server.Store.ActivacionCancelada, Store.Activaciones.Single(a => a.IdActivacion == 3).IdCatEstatusActivacion);
        Assert.StartsWith("ReporteBajasMasivas_", (string)excel.Invocations["saveExcelFile"].Single().Arguments[0]);
    }

    [Fact]
    public async Task ConservarColaboradores_SinConservadosOSinVacantesSuficientes_NoAvanza()
    {
        await Abre<FormatoConservarColab>("Conservar colaboradores", "Ana", ("_activacionInForm", Store.Activaciones.Single(a => a.IdActivacion == 3)));
        Boton("Siguiente").Click();
        dialogs.WaitForAssertion(() => Assert.Contains("Debe seleccionar al menos un colaborador", dialogs.Markup));
        Assert.Empty(dialogs.FindAll("input[placeholder^='Ingrese el Folio']"));

        dialogs.Find("button[title='Move all items from source to target collection']").Click();
        Boton("Siguiente").Click();
        dialogs.Find("input[placeholder^='Ingrese el Folio']").Change("1");
        Boton("search").Click();
        dialogs.WaitForAssertion(() => Assert.Contains("no tiene suficientes vacantes", dialogs.Markup));
        Assert.DoesNotContain("how_to_reg", dialogs.Markup);
    }
}
