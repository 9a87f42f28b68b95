/*
 * Tests the position authorization page for the payroll ("nomina") and general direction
 * ("direccion") users, with the seed data listing MTYPRO-1 for payroll and MTYPRO-2 for the
 * direction. Abre signs in, renders the Radzen dialog host and the page, and waits for the given
 * text; the tests then click a row's icon button, answer the confirm or reason dialog and check
 * that the row leaves the list and that the matching Autorizaciones entry in the Store holds the
 * decision. Failure cases either change the Store or set Fallas for the authorize route before the
 * click and expect a notice with the row still listed.
 */
using System.Net;
using AngleSharp.Dom;
using Bunit;
using ControlRH.Client.Pages.Autorizacion;
using ControlRH.Client.Services;
using Microsoft.Extensions.DependencyInjection;
using Radzen.Blazor;
using Xunit;

namespace ControlRH.Tests;

public class AutorizacionTests : PageTest
{
    IRenderedComponent<RadzenComponents> dialogs;

    async Task<IRenderedComponent<Autorizacion>> Abre(string alias, string espera)
    {
        await SignIn(alias);
        dialogs = Render<RadzenComponents>();
        var cut = RenderPage<Autorizacion>();
        // Page and dialog markup are joined so the expected text counts wherever it renders; ten
        // seconds allows for the slower first render.
        cut.WaitForAssertion(() => Assert.Contains(espera, cut.Markup + dialogs.Markup), TimeSpan.FromSeconds(10));
        return cut;
    }

    static IElement Boton(IRenderedComponent<Autorizacion> cut, string icono) =>
        cut.FindAll("button").First(b => b.TextContent.Contains(icono));

    IElement BotonDialogo(string texto) => dialogs.FindAll("button").First(b => b.TextContent.Contains(texto));

    [Fact]
    public async Task ListaPendientes_NominaVeSusFilas()
    {
        var cut = await Abre("nomina", "MTYPRO-1");

        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Autorización Nóminas", cut.Markup);
            Assert.Contains("Promotor de piso", cut.Markup);
        });
        Assert.DoesNotContain("MTYPRO-2", cut.Markup);
    }

    [Fact]
    public async Task ListaPendientes_DGVeSoloLasSuyas()
    {
        var cut = await Abre("direccion", "MTYPRO-2");
        cut.WaitForAssertion(() => Assert.Contains("Autorización Dirección General", cut.Markup));
        Assert.DoesNotContain("MTYPRO-1", cut.Markup);

        // Assigning the DG authorizer to another user (IdUsuario 1) makes the direction user see
        // no rows.
        Store.AutorizadoresAdmin.Single(a => a.Tipo == "DG").IdUsuario = 1;
        cut = await Abre("direccion", "No hay datos para mostrar");
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Autorización Dirección General", cut.Markup);
            Assert.DoesNotContain("MTYPRO-2", cut.Markup);
        });
    }

    [Fact]
    public async Task ListaPendientes_RolSinAcceso_NoAutorizado()
    {
        var cut = await Abre("gestion", "¡No autorizado!");
        Assert.DoesNotContain("MTYPRO", cut.Markup);
    }

    [Fact]
    public async Task VerDescriptivaYObservaciones_AbrenElTexto()
    {
        var cut = await Abre("nomina", "MTYPRO-1");

        Boton(cut, "content_paste_search").Click();
        dialogs.WaitForAssertion(() =>
        {
            Assert.Contains("Acomodo y exhibición de producto", dialogs.Markup);
            Assert.Contains("Función Específica", dialogs.Markup);
        });
        Boton(cut, "plagiarism").Click();
        dialogs.WaitForAssertion(() => Assert.Contains("Apertura de tienda", dialogs.Markup));
    }

    [Fact]
    public async Task AutorizaPuesto_PasaANominaYLuegoADG()
    {
        var cut = await Abre("nomina", "MTYPRO-1");

        Boton(cut, "done").Click();
        // Retried until the confirm dialog with its "Sí" button has opened.
        dialogs.WaitForAssertion(() => BotonDialogo("Sí").Click());
        dialogs.WaitForAssertion(() => Assert.Contains("Se autorizó con éxito", dialogs.Markup));
        cut.WaitForAssertion(() => Assert.DoesNotContain("MTYPRO-1", cut.Markup));
        // After payroll approves, the direction's list from the service holds MTYPRO-1 next to
        // MTYPRO-2; Order makes the comparison independent of the service's order.
        var dg = await Services.GetRequiredService<IServiceAutorizacion>().LeeDatosDG(6);
        Assert.Equal(new[] { "MTYPRO-1", "MTYPRO-2" }, dg.Select(d => d.PuestoGclave).Order());

        // Reopening shows the approved row does not come back for payroll.
        cut = await Abre("nomina", "No hay datos para mostrar");
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Autorización Nóminas", cut.Markup);
            Assert.DoesNotContain("MTYPRO-1", cut.Markup);
        });
    }

    [Fact]
    public async Task AutorizaPuesto_DG_TerminaLaAutorizacion()
    {
        var cut = await Abre("direccion", "MTYPRO-2");

        Boton(cut, "done").Click();
        dialogs.WaitForAssertion(() => BotonDialogo("Sí").Click());
        cut.WaitForAssertion(() => Assert.DoesNotContain("MTYPRO-2", cut.Markup));
        var aut = Store.Autorizaciones.Single(a => a.IdAutorizacion == 2);
        // The direction's approval completes a record that payroll already approved, setting its
        // date as well.
        Assert.True(aut.AutorizaNomina == true && aut.AutorizaDG == true && aut.FechaDG != null);
    }

    [Theory]
    [InlineData("nomina", "MTYPRO-1", 1)]
    [InlineData("direccion", "MTYPRO-2", 2)]
    public async Task RechazaPuesto_GuardaElMotivo(string alias, string gclave, int id)
    {
        var cut = await Abre(alias, gclave);

        Boton(cut, "cancel").Click();
        // Both seeded positions belong to folio 1, so the reject dialog shows the same text for
        // either user.
        dialogs.WaitForAssertion(() => Assert.Contains("Folio 1", dialogs.Markup));
        dialogs.Find("textarea").Change("Sin presupuesto");
        dialogs.Find("form").Submit();
        cut.WaitForAssertion(() => Assert.DoesNotContain(gclave, cut.Markup));

        var aut = Store.Autorizaciones.Single(a => a.IdAutorizacion == id);
        // Authorization 1 is decided by payroll and 2 by the direction, so the decision and reason
        // are read from that stage's fields.
        var (decision, motivo) = id == 1 ? (aut.AutorizaNomina, aut.ObservacionNomina) : (aut.AutorizaDG, aut.ObservacionDG);
        Assert.Equal((false, "Sin presupuesto"), (decision, motivo));
    }

    [Fact]
    public async Task RechazaPuesto_SinMotivoOCerrado_NoRechaza()
    {
        var cut = await Abre("nomina", "MTYPRO-1");

        Boton(cut, "cancel").Click();
        // Submitting with an empty reason must show the required-field message instead of
        // rejecting.
        dialogs.WaitForAssertion(() => dialogs.Find("form").Submit());
        dialogs.WaitForAssertion(() => Assert.Contains("El motivo es obligatorio", dialogs.Markup));
        BotonDialogo("Close").Click();

        dialogs.WaitForAssertion(() => Assert.DoesNotContain("Folio 1", dialogs.Markup));
        cut.WaitForAssertion(() => Assert.Contains("MTYPRO-1", cut.Markup));
        // Closing the dialog leaves the authorization undecided (null).
        Assert.Null(Store.Autorizaciones.Single(a => a.IdAutorizacion == 1).AutorizaNomina);
    }

    [Theory]
    [InlineData(HttpStatusCode.OK, "No se pudo autorizar")]
    [InlineData(HttpStatusCode.InternalServerError, "Error:")]
    public async Task AutorizaPuesto_SinAutorizar_AvisaYLaFilaSigue(HttpStatusCode respuesta, string aviso)
    {
        var cut = await Abre("nomina", "MTYPRO-1");
        if (respuesta == HttpStatusCode.OK) // decided elsewhere meanwhile: the server authorizes nothing
            Store.Autorizaciones.Single(a => a.IdAutorizacion == 1).AutorizaNomina = false;
        else
            Fallas["api/Autorizacion/Autoriza"] = respuesta;

        Boton(cut, "done").Click();
        dialogs.WaitForAssertion(() => BotonDialogo("Sí").Click());

        dialogs.WaitForAssertion(() => Assert.Contains(aviso, dialogs.Markup));
        cut.WaitForAssertion(() => Assert.Contains("MTYPRO-1", cut.Markup));
    }
}
