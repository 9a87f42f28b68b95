/*
 * Drives the activation dashboard and its Radzen dialogs with bUnit, filling the multi-step
 * activation form as a user would, then checking both the rendered markup and the Store the page
 * writes to. Dialog work goes through the dialogs field, so AbreDashboard (or a test that renders
 * its own host) must run before any helper. Each helper wraps its lookup and click in
 * WaitForAssertion and retries until the element shows up. The tests chain Paso1, Siguiente,
 * Paso2, Siguiente and then Posicion for each line, and a few set Fallas for an API route to see
 * how a failed call is reported.
 */
using AngleSharp.Dom;
using Bunit;
using ControlRH.Client.Pages.Autorizacion;
using ControlRH.Client.Pages.DashboardPO;
using ControlRH.Client.Services;
using ControlRH.Shared.Dto;
using ControlRH.Shared.Tools;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Radzen.Blazor;
using System.Net;
using Xunit;

namespace ControlRH.Tests;

public class ActivacionTests : PageTest
{
    /// <summary>
    /// Host that renders the dialogs the page opens; it stays null until AbreDashboard or a test
    /// assigns it, and every helper below reads it.
    /// </summary>
    IRenderedComponent<RadzenComponents> dialogs;

    async Task<IRenderedComponent<DashboardPO>> AbreDashboard()
    {
        await SignIn("gestion");
        // Rendered before the page, so dialogs the page opens appear in this host's markup rather
        // than being missed.
        dialogs = Render<RadzenComponents>();
        var cut = RenderPage<DashboardPO>();
        // This text only comes from the loaded grid data, so returning after it means the rows and
        // their buttons exist.
        cut.WaitForAssertion(() => Assert.Contains("Apertura de tienda", cut.Markup));
        return cut;
    }

    /// <summary>Clicks a button of the page (the nth whose text has it) and waits for the loaded form.</summary>
    void AbreFormato(IRenderedComponent<DashboardPO> cut, string boton, int fila = 0)
    {
        // Not retried: it relies on AbreDashboard having waited for the grid, and ElementAt throws
        // if fewer than fila + 1 buttons match, e.g. fila 1 with a single "Reactivar" button.
        cut.FindAll("button").Where(b => b.TextContent.Contains(boton)).ElementAt(fila).Click();
        // "Siguiente" only appears once the form dialog has opened on its first step.
        dialogs.WaitForAssertion(() => Assert.Contains("Siguiente", dialogs.Markup));
    }

    /// <summary>
    /// Matching is by Contains, so Boton("Guardar") also matches "Guardar Posiciones"; n picks
    /// among the matches in document order, as with Boton("delete", 1) for the second line.
    /// </summary>
    void Boton(string texto, int n = 0) => dialogs.WaitForAssertion(() =>
        dialogs.FindAll("button").Where(b => b.TextContent.Contains(texto)).ElementAt(n).Click());

    /// <summary>
    /// Only a dropdown whose label still shows the placeholder matches, so a dropdown already
    /// filled is never picked again; equality also keeps "Seleccione Cliente" from matching
    /// "Seleccione Cliente General".
    /// </summary>
    void Elige(string placeholder, string opcion) => dialogs.WaitForAssertion(() =>
        dialogs.FindAll(".rz-dropdown").First(d => d.QuerySelector(".rz-dropdown-label")?.TextContent.Trim() == placeholder)
            .QuerySelectorAll("li").First(li => li.TextContent.Trim() == opcion).Click());

    /// <summary>
    /// Last picks the most recently rendered field with that label, which is the side dialog's when
    /// it sits over the form; the selector list returns the first input or textarea in the field.
    /// </summary>
    void Escribe(string etiqueta, string valor) => dialogs.WaitForAssertion(() =>
        dialogs.FindAll(".rz-form-field").Last(f => f.QuerySelector("label")?.TextContent.Trim() == etiqueta)
            .QuerySelector("input.rz-inputtext, input.rz-spinner-input, input, textarea").Change(valor));

    /// <summary>The date picker reads its text back through Radzen's JS.</summary>
    void Fecha(string etiqueta, string valor)
    {
        // Registered before typing so that when the picker reads its text back through JS it gets
        // valor; the matcher accepts any arguments.
        JSInterop.Setup<string>("Radzen.getInputValue", _ => true).SetResult(valor);
        Escribe(etiqueta, valor);
    }

    /// <summary>
    /// Last, as in Escribe, so the topmost dialog's control wins when labels repeat.
    /// </summary>
    void Pulsa(string etiqueta) => dialogs.WaitForAssertion(() => dialogs.FindAll($"[aria-label='{etiqueta}']").Last().Click());

    /// <summary>
    /// Step one of the form; the 77 typed here is what the saved activation's numRef is later
    /// compared with.
    /// </summary>
    void Paso1()
    {
        Pulsa("Proyecto");
        Escribe("Núm de Proyecto u ODT", "77");
        Elige("Seleccione Cliente General", "GRUPO COMERCIAL DEL NORTE");
        Elige("Seleccione Cliente", "Comercial del Norte");
        Elige("Seleccione División", "Ventas");
        Elige("Seleccione Unidad de Negocio", "Monterrey Centro");
    }

    /// <summary>Step 2; the company and accounts only when the form did not bring them.</summary>
    void Paso2(string po, bool cuentas)
    {
        // PO Mínimo becomes the second number of the "x de y" summary on the positions step, e.g.
        // "2" gives "2</strong> de 2".
        Escribe("PO Mínimo", po);
        // Forms opened from an existing activation already carry company and accounts, so callers
        // pass false there.
        if (cuentas)
        {
            Elige("Seleccione Empresa", "Servicios Laborales del Norte");
            Elige("Seleccione Cuenta General", "VENTAS MOSTRADOR");
            Elige("Seleccione Cuenta-Proyecto", "MOSTRADOR MONTERREY");
        }
        Elige("Seleccione Tipo de Contrato", "Por obra");
        Elige("Seleccione Tipo de Posición", "Fija");
        Elige("Seleccione Tipo de Nómina", "Semanal");
        Elige("Seleccione Tipo de Facturación", "Tarifa fija");
        Elige("Seleccione Periodo", "Mensual");
        // Dates are typed day first, matching the picker's read-back set up in Fecha.
        Fecha("Fecha Inicio Proyecto", "01/03/2027");
        Fecha("Fecha Final Proyecto", "30/06/2027");
    }

    /// <summary>Fills the position side dialog (a new line when raiz is given, else a copy) and saves it.</summary>
    void Posicion(string cantidad, string raiz)
    {
        // "Continuar" only shows once the side dialog is open.
        dialogs.WaitForAssertion(() => Assert.Contains("Continuar", dialogs.Markup));
        Escribe("Ingrese Cantidad de Posiciones", cantidad);
        if (raiz != null)
        {
            Escribe("Ingrese Raiz de GCLAVE", raiz);
            Elige("Seleccione Categoria", "VEN-01");
            // These three days give the "Lun,Mie,Vie (3 / 4)" text the new-activation test
            // expects.
            foreach (var dia in new[] { "Lun", "Mie", "Vie" }) Pulsa(dia);
            Pulsa("Variable");
        }
        // The geographic fields sit in a collapsed accordion section, so it is opened before
        // choosing region, state and locality.
        dialogs.FindAll(".rz-accordion-header a").First(a => a.TextContent.Contains("Geografica")).Click();
        Elige("Seleccione Región", "Norte");
        Elige("Seleccione Estado", "Nuevo León");
        Elige("Seleccione Localidad", "Monterrey");
        Continuar();
        Boton("Guardar Posiciones");
        // The side dialog closing is what proves the line was accepted; on a validation error it
        // stays open.
        dialogs.WaitForAssertion(() => Assert.DoesNotContain("Guardar Posiciones", dialogs.Markup));
    }

    /// <summary>Clicks "Continuar" and waits for that click to end: until then the button ignores another click.</summary>
    void Continuar()
    {
        dialogs.WaitForAssertion(() => Assert.Contains("Continuar", dialogs.Markup));
        // Blocking on ClickAsync, unlike Click, lets the handler's task finish before the next
        // helper runs.
        dialogs.FindAll("button").First(b => b.TextContent.Contains("Continuar")).ClickAsync(new()).GetAwaiter().GetResult();
    }

    [Fact]
    public async Task GridActivaciones_ExpandirMuestraPosicionesYPersonal()
    {
        var cut = await AbreDashboard();
        Assert.Contains("Temporada alta", cut.Markup);

        // Index 1 expands the second activation, whose positions include MTYPRO-2 but not
        // MTYPRO-3.
        cut.FindAll(".rz-row-toggler")[1].Click();
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("MTYPRO-2", cut.Markup);
            Assert.Contains("MTYPRO 1 - 2", cut.Markup);
            Assert.Contains("$ 380.00", cut.Markup);
        });
        Assert.DoesNotContain("MTYPRO-3", cut.Markup);
    }

    [Fact]
    public async Task NuevaActivacion_PosicionesAgregarCopiarEliminarEditar_GuardaYApareceEnElGrid()
    {
        var cut = await AbreDashboard();
        AbreFormato(cut, "Nueva activación");
        Paso1();
        Boton("Siguiente");
        Paso2("2", true);
        Escribe("Observaciones", "Nueva de prueba");
        Boton("Siguiente");

        Boton("add_circle_outline");
        // The root is typed in lowercase; the saved GCLAVEs still start with "MTYPRO-", and the
        // consecutive for that root starts at 6 (see ConsecutivoGClave), hence "6 - 6".
        Posicion("1", "mtypro");
        dialogs.WaitForAssertion(() =>
        {
            Assert.Contains("6 - 6", dialogs.Markup);
            Assert.Contains("Lun,Mie,Vie (3 / 4)", dialogs.Markup);
        });
        // The copy takes the next consecutive, so its block is "7 - 7".
        Boton("content_copy");
        Posicion("1", null);
        dialogs.WaitForAssertion(() => Assert.Contains("7 - 7", dialogs.Markup));
        // Index 1 deletes the copied line, leaving the first one to edit.
        Boton("delete", 1);
        dialogs.WaitForAssertion(() => Assert.DoesNotContain("7 - 7", dialogs.Markup));
        Boton("edit");
        dialogs.WaitForAssertion(() => Assert.Contains("Continuar", dialogs.Markup));
        Escribe("Ingrese Cantidad de Posiciones", "2");
        Continuar();
        Boton("Guardar Posiciones");
        // Raising the quantity to 2 fills the PO Mínimo of 2 typed in Paso2.
        dialogs.WaitForAssertion(() => Assert.Contains("2</strong> de 2", dialogs.Markup));

        Boton("Guardar");
        dialogs.WaitForAssertion(() => Assert.Contains("Activación 3 registrada.", dialogs.Markup));
        cut.WaitForAssertion(() => Assert.Contains("Nueva de prueba", cut.Markup));
        var nueva = Store.Activaciones.Single(a => a.IdActivacion == 3);
        // Expected tuple: type 1 (new), status 1, numRef 77 from Paso1, and one detail line with 2
        // vacancies.
        Assert.Equal((1, 1, 77, 2), (nueva.IdCatTipoActivacion, nueva.IdCatEstatusActivacion, nueva.numRef, nueva.detallePosiciones.Single().CantidadVacantes));
        Assert.Equal(2, Store.PuestosActivacion.Count(p => p.IdActivacion == 3 && p.GclaveCompleta.StartsWith("MTYPRO-")));
        // Saving this activation is checked to add no authorization beyond the two already in the
        // Store.
        Assert.DoesNotContain(Store.Autorizaciones, a => a.IdAutorizacion > 2);
    }

    [Fact]
    public async Task NuevaActivacion_CampoFaltante_SeNombraYNoAvanza()
    {
        var cut = await AbreDashboard();
        AbreFormato(cut, "Nueva activación");
        Boton("Siguiente");
        // An empty step one names its first missing field and does not move to step two, whose
        // "Empresa Pagadora" text stays absent.
        dialogs.WaitForAssertion(() => Assert.Contains("Campo Núm de Proyecto u Odt.", dialogs.Markup));
        dialogs.WaitForAssertion(() => Assert.DoesNotContain("Empresa Pagadora", dialogs.Markup));

        Paso1();
        Boton("Siguiente");
        // Only PO Mínimo is filled, so the next missing field named is the company.
        Escribe("PO Mínimo", "1");
        Boton("Siguiente");
        dialogs.WaitForAssertion(() => Assert.Contains("Campo Empresa.", dialogs.Markup));
        dialogs.WaitForAssertion(() => Assert.DoesNotContain("Posiciones detalladas", dialogs.Markup));

        Paso2("1", true);
        Boton("Siguiente");
        Boton("add_circle_outline");
        dialogs.WaitForAssertion(() => Assert.Contains("Continuar", dialogs.Markup));
        // Boton rather than Continuar: the side dialog is expected to stay open with a region
        // error.
        Boton("Continuar");
        dialogs.WaitForAssertion(() => Assert.Contains("Campo Region.", dialogs.Markup));
        dialogs.WaitForAssertion(() => Assert.DoesNotContain("Guardar Posiciones", dialogs.Markup));
    }

    [Fact]
    public async Task ModificarActivacion_GuardaLosCambiosEnLaMisma()
    {
        var cut = await AbreDashboard();
        AbreFormato(cut, "Modificar", 0);
        // Modificar loads the first activation's saved data, including 4512.
        dialogs.WaitForAssertion(() => Assert.Contains("4512", dialogs.Markup));
        Boton("Siguiente");
        Escribe("Observaciones", "Temporada alta ampliada");
        Boton("Siguiente");
        dialogs.WaitForAssertion(() => Assert.Contains("3</strong> de 3", dialogs.Markup));
        Boton("Guardar");

        cut.WaitForAssertion(() => Assert.Contains("Temporada alta ampliada", cut.Markup));
        var act = Store.Activaciones.Single(a => a.IdActivacion == 2);
        // Count stays 2, so the change was saved onto activation 2 rather than as a new one.
        Assert.Equal((2, 2, 3), (Store.Activaciones.Count, act.IdCatTipoActivacion, act.detallePosiciones.Single().CantidadVacantes));
        // The existing GCLAVEs of the modified activation are kept unchanged.
        Assert.Equal(new[] { "MTYPRO-3", "MTYPRO-4", "MTYPRO-5" }, Store.PuestosActivacion.Where(p => p.IdActivacion == 2).Select(p => p.GclaveCompleta));
    }

    [Theory]
    [InlineData("Agregar posiciones", 3)]
    [InlineData("Reactivar", 4)]
    public async Task AgregarPosicionesOReactivar_CreaUnaSolicitudQueRefiereALaAnterior(string boton, int tipo)
    {
        var cut = await AbreDashboard();
        // Index 1 uses the button on the second grid row, which refers to activation 1.
        AbreFormato(cut, boton, 1);
        dialogs.WaitForAssertion(() => Assert.Contains("Diego Gómez Ortega", dialogs.Markup));
        Boton("Siguiente");
        Paso2("1", false);
        Boton("Siguiente");
        Boton("add_circle_outline");
        Posicion("1", "mtypro");
        Boton("Guardar");

        dialogs.WaitForAssertion(() => Assert.Contains("Activación 3 registrada.", dialogs.Markup));
        var nueva = Store.Activaciones.Single(a => a.IdActivacion == 3);
        // Each variant is saved with its own type (3 or 4), points to activation 1 and uses
        // reference type 3.
        Assert.Equal((tipo, 1, 3), (nueva.IdCatTipoActivacion, nueva.IdActivacionOldRef, nueva.IdTipoReferencia));
        var puesto = Store.PuestosActivacion.Single(p => p.IdActivacion == 3);
        // Continues after the highest saved MTYPRO consecutive, 5.
        Assert.Equal("MTYPRO-6", puesto.GclaveCompleta);
        // Unlike a new activation, this one creates a pending authorization (AutorizaNomina still
        // null) for its position.
        Assert.Contains(Store.Autorizaciones, a => a.IdPuestoActivacion == puesto.IdPuestoActivacion && a.AutorizaNomina == null);
    }

    /// <summary>Opens the line of "Modificar" (MTYPRO 3 - 5) in the position side dialog.</summary>
    async Task EditaLineaDeModificar()
    {
        var cut = await AbreDashboard();
        AbreFormato(cut, "Modificar", 0);
        Boton("Siguiente");
        Boton("Siguiente");
        // The Modificar activation holds one line with positions MTYPRO 3 to 5.
        dialogs.WaitForAssertion(() => Assert.Contains("3 - 5", dialogs.Markup));
    }

    [Fact]
    public async Task EditarLinea_ConservaSuBloqueYGuardaLoCambiadoTrasContinuar()
    {
        await EditaLineaDeModificar();
        Boton("edit");
        Continuar();
        // Continuar moves the dialog past the General section, so it is reopened to change the
        // quantity.
        dialogs.FindAll(".rz-accordion-header a").First(a => a.TextContent.Contains("General")).Click();
        Escribe("Ingrese Cantidad de Posiciones", "2");
        Boton("Guardar Posiciones");
        dialogs.WaitForAssertion(() =>
        {
            // Cutting the quantity from 3 to 2 keeps the block start: 3 - 5 becomes 3 - 4, and the
            // summary reads 2 of 3.
            Assert.Contains("3 - 4", dialogs.Markup);
            Assert.Contains("2</strong> de 3", dialogs.Markup);
        });
    }

    [Fact]
    public async Task ConsecutivoQueFalla_SeAvisaYNoSeArmaLaLinea()
    {
        await EditaLineaDeModificar();
        Boton("edit");
        // A new root makes Continuar ask for a consecutive, which is the call made to fail next.
        Escribe("Ingrese Raiz de GCLAVE", "nueva");
        // Set after the dialog opened, so only the consecutive request made by Continuar fails.
        Fallas["api/Activacion/getConsecutivo"] = HttpStatusCode.InternalServerError;
        Continuar();
        dialogs.WaitForAssertion(() =>
        {
            Assert.Contains("InternalServerError", dialogs.Markup);
            Assert.DoesNotContain("Guardar Posiciones", dialogs.Markup);
        });
    }

    [Fact]
    public async Task CatalogoDeCategoriasQueFalla_AvisaYAbreLaLinea()
    {
        await EditaLineaDeModificar();
        // Set before the edit click so the category list fails as the side dialog opens; the
        // dialog still opens.
        Fallas["api/CatPuesto"] = HttpStatusCode.InternalServerError;
        Boton("edit");
        dialogs.WaitForAssertion(() =>
        {
            Assert.Contains("InternalServerError", dialogs.Markup);
            Assert.Contains("Continuar", dialogs.Markup);
        });
    }

    [Fact]
    public async Task ActivacionIP_ApareceEnLaListaDeAutorizacionDeNomina()
    {
        var usr = await SignIn("nomina");
        // A JSON round trip gives a separate copy, so changing its root leaves the stored
        // activation 1 untouched.
        var ip = JsonConvert.DeserializeObject<ActivacionDto>(JsonConvert.SerializeObject(Store.Activaciones[0]));
        ip.detallePosiciones[0].raiz_GCLAVE = "IPNUEVA";
        await Services.GetRequiredService<IServiceActivaciones>().createActivacionService(usr.Token, ip);

        // The Autorizacion page gets its own dialog host, as in AbreDashboard.
        dialogs = Render<RadzenComponents>();
        var cut = RenderPage<Autorizacion>();
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("IPNUEVA-2", cut.Markup);
            Assert.Contains("IPNUEVA-1", cut.Markup);
        });
    }

    [Fact]
    public async Task ConsecutivoGClave_SigueAlUltimoGuardadoDeLaRaiz()
    {
        var usr = await SignIn("gestion");
        var servicio = Services.GetRequiredService<IServiceActivaciones>();
        // Reads the Data of the service's JSON Response body and converts it to an int.
        async Task<int> Consecutivo(string raiz) => Convert.ToInt32(JsonConvert.DeserializeObject<Response>(
            await (await servicio.getConsecutivoGClave(usr.Token, raiz)).Content.ReadAsStringAsync()).Data);

        // Lowercase and uppercase roots share the consecutive 6, one more than MTYPRO-5; a root
        // with nothing saved starts at 1.
        Assert.Equal((6, 6, 1), (await Consecutivo("MTYPRO"), await Consecutivo("mtypro"), await Consecutivo("OTRA")));
    }
}
