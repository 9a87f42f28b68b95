/*
 * Covers the exit-survey link grid, the page that creates or renews a link for an employee number,
 * and the survey page reached by a link's token. Each test signs in with a role, renders the page,
 * and checks both the markup and the server's Store directly. Store indexes therefore refer to the
 * seeded links in their stored order. The grid shows three tables: current, used and expired
 * links. A search adds a fourth table. Notifications and dialogs are rendered as their own
 * components, because their messages appear there and not in the page's markup.
 */
using AngleSharp.Dom;
using Bunit;
using ControlRH.Client.Components;
using ControlRH.Client.Pages.LinkEncuesta;
using Radzen.Blazor;
using Xunit;

namespace ControlRH.Tests;

public class EncuestaTests : PageTest
{
    /// <summary>
    /// Takes the first button whose trimmed text equals the label exactly.
    /// </summary>
    static IElement Boton<T>(IRenderedComponent<T> cut, string texto) where T : Microsoft.AspNetCore.Components.IComponent =>
        cut.FindAll("button").First(b => b.TextContent.Trim() == texto);

    /// <summary>
    /// The grid is only ready once a seeded name that belongs in the expired table has appeared.
    /// </summary>
    IRenderedComponent<GridLinkEncuestaSalida> RenderGrid()
    {
        var cut = RenderPage<GridLinkEncuestaSalida>();
        cut.WaitForAssertion(() => Assert.Contains("Jorge Gutiérrez Salas", cut.Markup));
        return cut;
    }

    /// <summary>
    /// Uses the last row that mentions the employee number, then the first button in that row whose
    /// icon text contains the given icon name.
    /// </summary>
    IElement BotonFila(IRenderedComponent<GridLinkEncuestaSalida> cut, string numero, string icono) =>
        cut.FindAll("tr").Last(tr => tr.TextContent.Contains(numero)).QuerySelectorAll("button").First(b => b.TextContent.Contains(icono));

    [Fact]
    public async Task Grid_ListsVigentesUsadosAndCaducados()
    {
        await SignIn("supervisor");
        var cut = RenderGrid();

        // The order of the tables gives 0 for current links, 1 for used links and 2 for expired
        // links.
        var tablas = cut.FindAll("table").Select(t => t.TextContent).ToList();
        Assert.Contains("Carlos Ramírez López", tablas[0]);
        Assert.Contains("Andrés Morales Cruz", tablas[1]);
        Assert.Contains("Jorge Gutiérrez Salas", tablas[2]);
        // Confirms that an expired link does not also show up in the current table.
        Assert.DoesNotContain("Jorge Gutiérrez Salas", tablas[0]);
        Assert.Equal("Encuesta de Salida", Layout.HeadBarTitle);
    }

    [Fact]
    public async Task Grid_RoleWithoutPermission_SeesUnauthorized()
    {
        await SignIn("nomina");
        var cut = RenderPage<GridLinkEncuestaSalida>();

        // The Unauthorized component replaces the grid, so the create-link action is never
        // offered.
        cut.WaitForAssertion(() => Assert.Single(cut.FindComponents<Unauthorized>()));
        Assert.DoesNotContain("Crear un nuevo link", cut.Markup);
    }

    [Fact]
    public async Task BuscarLink_ListsEveryLinkOfTheEmployee()
    {
        await SignIn("rhtotal");
        var cut = RenderGrid();
        // This box holds the employee number. Change fires the bound change event before Buscar
        // reads the value.
        cut.Find("input.w-1000").Change("3005");
        Boton(cut, "Buscar").Click();

        cut.WaitForAssertion(() =>
        {
            // A successful search adds a fourth table, which lists the employee's links.
            Assert.Equal(4, cut.FindAll("table").Count);
            Assert.Contains("Andrés Morales Cruz", cut.FindAll("table")[3].TextContent);
        });
    }

    [Fact]
    public async Task BuscarLink_UnknownNumber_Warns()
    {
        await SignIn("rhtotal");
        var notes = Render<RadzenNotification>();
        var cut = RenderGrid();
        cut.Find("input.w-1000").Change("9999");
        Boton(cut, "Buscar").Click();

        notes.WaitForAssertion(() => Assert.Contains("No existe un link para el número de empleado 9999", notes.Markup));
        // An unknown number adds no results table, so the count stays at three.
        cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("table").Count));
    }

    [Fact]
    public async Task ShowLink_OpensTheDialogAndCopiesTheLink()
    {
        await SignIn("rhtotal");
        var dialogs = Render<RadzenDialog>();
        // Registering the clipboard script module lets its calls be recorded. The copy step is
        // checked through the first argument passed to copyToClipboard.
        var modulo = JSInterop.SetupModule("./scripts/clipboardCopy.js");
        var cut = RenderGrid();
        BotonFila(cut, "3001", "visibility").Click();

        // The expected link is read from the store, so the test does not depend on how tokens are
        // generated.
        var link = Store.LinksEncuesta[0].Link;
        dialogs.WaitForAssertion(() =>
        {
            Assert.Contains("Carlos Ramírez López", dialogs.Markup);
            Assert.Contains(link, dialogs.Markup);
        });
        dialogs.FindAll("button").First(b => b.TextContent.Contains("Copiar")).Click();
        dialogs.WaitForAssertion(() => Assert.Equal(link, modulo.Invocations["copyToClipboard"].Single().Arguments[0]));
    }

    [Fact]
    public async Task ExtendLink_ConfirmedMovesItToVigentes()
    {
        await SignIn("rhtotal");
        var dialogs = Render<RadzenDialog>();
        var notes = Render<RadzenNotification>();
        var cut = RenderGrid();
        // The event_repeat button asks to extend the row's link, and the dialog asks for
        // confirmation.
        BotonFila(cut, "3003", "event_repeat").Click();
        dialogs.WaitForAssertion(() => Assert.Contains("Jorge Gutiérrez Salas", dialogs.Markup));
        Boton(dialogs, "Sí").Click();

        cut.WaitForAssertion(() =>
        {
            Assert.DoesNotContain("Jorge Gutiérrez Salas", cut.FindAll("table")[2].TextContent);
            Assert.Contains("Jorge Gutiérrez Salas", cut.FindAll("table")[0].TextContent);
        });
        notes.WaitForAssertion(() => Assert.Contains("La vigencia se actualizó hasta", notes.Markup));
        // The new expiry must lie more than 19 days ahead, not merely after today.
        Assert.True(Store.LinksEncuesta[2].FechaVigencia > DateTime.Now.AddDays(19));
    }

    [Fact]
    public async Task EditLink_OpensTheLinkPageOfTheEmployee()
    {
        await SignIn("rhtotal");
        var cut = RenderGrid();
        BotonFila(cut, "3004", "edit").Click();

        // Edit navigates to the create page, with the employee number as the last segment of the
        // route.
        cut.WaitForAssertion(() => Assert.EndsWith("/LinkEncuestaSalida/3004", Nav.Uri));
    }

    [Fact]
    public async Task CreateLink_ShowsTheTerminationAndGeneratesTheLink()
    {
        await SignIn("gestion");
        var cut = RenderPage<LinkEncuestaSalida>();
        cut.WaitForAssertion(() => cut.Find("input.w-1000"));
        cut.Find("input.w-1000").Change("3006");
        Boton(cut, "Buscar").Click();
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Fernanda Delgado Ríos", cut.Markup);
            Assert.Contains("Renuncia / Estudios", cut.Markup);
        });
        Boton(cut, "Generar Link").Click();

        // Waits until the store holds exactly one link for the expected baja id, which proves that
        // exactly one link was generated.
        cut.WaitForAssertion(() => Assert.Single(Store.LinksEncuesta, l => l.IdSolicitudBaja == 7));
        var link = Store.LinksEncuesta.Single(l => l.IdSolicitudBaja == 7);
        // The link is built from the app's base URI, then "EncuestaSalida/", then the token.
        Assert.Equal(Nav.BaseUri + "EncuestaSalida/" + link.Token, link.Link);
        cut.WaitForAssertion(() =>
        {
            Assert.Contains(link.Link, cut.Markup);
            // The expiry is compared using DateTime's default ToString under the current culture.
            Assert.Contains(link.FechaVigencia.ToString(), cut.Markup);
        });
    }

    [Fact]
    public async Task CreateLink_ExistingLink_IsRenewed()
    {
        await SignIn("rhtotal");
        var anterior = Store.LinksEncuesta[3].Token;
        // Passes the employee number as the route parameter, so the page looks it up without a
        // search.
        var cut = RenderPage<LinkEncuestaSalida>(p => p.Add(x => x.numEmpleado, "3004"));
        // The click sits inside the retry loop, so it repeats until the button has rendered.
        cut.WaitForAssertion(() => Boton(cut, "Actualizar Link").Click());

        cut.WaitForAssertion(() =>
        {
            Assert.NotEqual(anterior, Store.LinksEncuesta[3].Token);
            Assert.True(Store.LinksEncuesta[3].FechaVigencia > DateTime.Now);
        });
        // A renewal changes the token and expiry in place, so the store still holds five links.
        Assert.Equal(5, Store.LinksEncuesta.Count);
    }

    [Fact]
    public async Task CreateLink_UsedLink_IsRefusedWithItsDate()
    {
        await SignIn("rhtotal");
        var notes = Render<RadzenNotification>();
        var cut = RenderPage<LinkEncuestaSalida>(p => p.Add(x => x.numEmpleado, "3005"));

        // The refusal quotes the link's FechaUso as formatted by its default ToString.
        notes.WaitForAssertion(() => Assert.Contains("ya fue procesado el día " + Store.LinksEncuesta[4].FechaUso, notes.Markup));
        cut.WaitForAssertion(() =>
        {
            Assert.DoesNotContain("Generar Link", cut.Markup);
            Assert.DoesNotContain("Actualizar Link", cut.Markup);
        });
    }

    [Fact]
    public async Task CreateLink_UnknownNumber_ShowsTheError()
    {
        await SignIn("rhtotal");
        var notes = Render<RadzenNotification>();
        var cut = RenderPage<LinkEncuestaSalida>(p => p.Add(x => x.numEmpleado, "9999"));

        notes.WaitForAssertion(() => Assert.Contains("No existe una baja para el número de empleado 9999", notes.Markup));
        cut.WaitForAssertion(() => Assert.DoesNotContain("Justificación de la baja", cut.Markup));
    }

    [Fact]
    public async Task Survey_AnsweredMarksTheLinkUsed()
    {
        await SignIn("empleado");
        var notes = Render<RadzenNotification>();
        var link = Store.LinksEncuesta[0];
        // The survey page is rendered directly, without the layout, with the token as its
        // parameter.
        var cut = Render<EncuestaSalida>(p => p.Add(x => x.token, link.Token));
        // The employee's name appears with surnames first, which shows the token resolved to the
        // link's employee.
        cut.WaitForAssertion(() => Assert.Contains("Ramírez López Carlos", cut.Markup));

        Boton(cut, "Enviar Encuesta").Click();
        // The first missing answer blocks the send, and the link stays unused.
        notes.WaitForAssertion(() => Assert.Contains("Por favor conteste la pregunta 3.10", notes.Markup));
        Assert.False(link.Usado);

        // Clicking the list item chooses that answer.
        cut.FindAll("li").First(li => li.TextContent.Contains("Terminación de contrato")).Click();
        cut.FindAll("textarea")[0].Change("Cumplí mis metas");
        cut.FindAll("textarea")[1].Change("Aprendí mucho");
        Boton(cut, "Enviar Encuesta").Click();
        // With the answers filled in but no phone, the first send stops at the phone request.
        notes.WaitForAssertion(() => Assert.Contains("De ser posible déjanos un teléfono", notes.Markup));
        Assert.False(link.Usado);
        // A second send with the same answers goes through without a phone.
        Boton(cut, "Enviar Encuesta").Click();

        // The save runs in an async void handler that renders nothing afterwards, so the store is polled.
        for (var i = 0; i < 100 && !link.Usado; i++) await Task.Delay(50);
        Assert.True(link.Usado);
        cut.WaitForAssertion(() => Assert.Contains("GRACIAS POR AYUDARNOS A SER MEJORES", cut.Markup));
        var guardada = Assert.Single(Store.EncuestasSalida);
        // The saved survey must hold the chosen answer, the first text answer and the expected
        // format id.
        Assert.Equal(("Terminación de contrato", "Cumplí mis metas", 2), (guardada.P1_1, guardada.P3_10, guardada.IdFormatoBaja));
    }

    [Fact]
    public async Task Survey_UsedLink_SaysItWasUsed()
    {
        await SignIn("empleado");
        var notes = Render<RadzenNotification>();
        var cut = Render<EncuestaSalida>(p => p.Add(x => x.token, Store.LinksEncuesta[4].Token));

        // A used token brings up a notification and goes straight to the closing message, with no
        // send button.
        notes.WaitForAssertion(() => Assert.Contains("El link ya fue usando el día", notes.Markup));
        cut.WaitForAssertion(() =>
        {
            Assert.DoesNotContain("Enviar Encuesta", cut.Markup);
            Assert.Contains("GRACIAS POR AYUDARNOS A SER MEJORES", cut.Markup);
        });
    }

    [Fact]
    public async Task Survey_SaveFails_ShowsTheErrorAndKeepsTheAnswers()
    {
        await SignIn("empleado");
        var notes = Render<RadzenNotification>();
        var link = Store.LinksEncuesta[0];
        var cut = Render<EncuestaSalida>(p => p.Add(x => x.token, link.Token));
        cut.WaitForAssertion(() => Assert.Contains("Ramírez López Carlos", cut.Markup));
        cut.FindAll("li").First(li => li.TextContent.Contains("Terminación de contrato")).Click();
        cut.FindAll("textarea")[0].Change("Cumplí mis metas");
        cut.FindAll("textarea")[1].Change("Aprendí mucho");
        Boton(cut, "Enviar Encuesta").Click();
        notes.WaitForAssertion(() => Assert.Contains("De ser posible déjanos un teléfono", notes.Markup));
        // A status of 0 makes the handler throw HttpRequestException("sin conexión") on the save
        // request.
        Fallas["api/EncuestaSalida/GrabaEncuesta"] = 0;

        Boton(cut, "Enviar Encuesta").Click();

        notes.WaitForAssertion(() => Assert.Contains("sin conexión", notes.Markup));
        cut.WaitForAssertion(() =>
        {
            Assert.DoesNotContain("GRACIAS POR AYUDARNOS A SER MEJORES", cut.Markup);
            // After the failure the first text answer is still in its textarea, so the employee
            // can send again.
            Assert.Equal("Cumplí mis metas", cut.FindAll("textarea")[0].GetAttribute("value"));
        });
        Assert.False(link.Usado);
    }
}
