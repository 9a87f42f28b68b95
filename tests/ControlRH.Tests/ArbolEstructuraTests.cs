/*
 * Tests the three-level client tree admin page: general clients on tab 0, their general accounts
 * on tab 1 and those accounts' product accounts on tab 2, each tab with its own grid. Abrir signs
 * in and waits for the loading text to go; Elegir switches tab and picks the parent rows in that
 * tab's selectors; Anadir adds and saves a row, and Listo waits until editing and loading are
 * over. Filas reads a grid's rows as text for asserts, alongside checks on the Store collections.
 * Failure tests set Fallas for the update route and expect a notification, which Avisos records,
 * with the row and the Store unchanged.
 */
using System.Net;
using AngleSharp.Dom;
using Bunit;
using ControlRH.Client.Pages.AdminArbol;
using Microsoft.Extensions.DependencyInjection;
using Radzen;
using Radzen.Blazor;
using Xunit;

namespace ControlRH.Tests;

public class ArbolEstructuraTests : PageTest
{
    /// <summary>
    /// Defaults to the "rhtotal" user; other aliases check role access.
    /// </summary>
    async Task<IRenderedComponent<ArbolEstructura>> Abrir(string alias = "rhtotal")
    {
        await SignIn(alias);
        var cut = RenderPage<ArbolEstructura>();
        // WaitForState returns once "Cargando" is gone, i.e. after the first data load.
        cut.WaitForState(() => !cut.Markup.Contains("Cargando"));
        return cut;
    }

    /// <summary>Every notification detail shown from now on.</summary>
    List<string> Avisos()
    {
        // The list keeps filling after it is returned, so calling this before Abrir catches
        // notices raised while the page loads.
        var avisos = new List<string>();
        Services.GetRequiredService<NotificationService>().Messages.CollectionChanged += (_, e) =>
            avisos.AddRange(e.NewItems?.Cast<NotificationMessage>().Select(m => m.Detail) ?? []);
        return avisos;
    }

    static IElement Boton(IRenderedComponent<ArbolEstructura> cut, string icono, int tab = -1) =>
        (tab < 0 ? cut.FindAll("button") : cut.FindAll("div[role=tabpanel]")[tab].QuerySelectorAll("button")).First(b => b.TextContent.Trim() == icono);

    /// <summary>Goes to a tab and picks the parents above it in the selector dropdowns.</summary>
    static void Elegir(IRenderedComponent<ArbolEstructura> cut, int tab, params string[] padres)
    {
        cut.FindAll("a[role=tab]")[tab].Click();
        // The tab shows one selector field per parent level once the page has its index.
        cut.WaitForAssertion(() => Assert.Equal(tab, cut.FindAll(".rz-form-field").Count));
        foreach (var padre in padres)
        {
            // Each parent waits for its own option, which may only appear once the previous choice
            // has loaded.
            cut.WaitForElement($"li[aria-label='{padre}']").Click();
            // Waiting for the grid to stop loading after each pick keeps the next selector and
            // rows from being read stale.
            cut.WaitForAssertion(() => Assert.DoesNotContain("rz-datatable-loading", cut.Markup));
        }
    }

    static IEnumerable<string> Filas(IRenderedComponent<ArbolEstructura> cut, int grid) =>
        cut.FindAll("div[role=tabpanel]")[grid].QuerySelectorAll("tbody tr").Select(r => r.TextContent);

    [Fact]
    public async Task Abrir_ListaClientesCuentasYProductos()
    {
        var cut = await Abrir();
        cut.WaitForAssertion(() => Assert.Contains(Filas(cut, 0), f => f.Contains("GRUPO COMERCIAL DEL NORTE")));

        // Tab 2 needs two parents: the client, then one of its general accounts.
        Elegir(cut, 2, "SERVICIOS LOGISTICOS DEL BAJIO", "ALMACEN CENTRAL");

        cut.WaitForAssertion(() =>
        {
            // The chosen client has two general accounts with UEN-20 in their row.
            Assert.Equal(2, Filas(cut, 1).Count(f => f.Contains("UEN-20")));
            var productos = Filas(cut, 2).ToList();
            Assert.Contains(productos, f => f.Contains("ALMACEN LEON") && f.Contains("Activo"));
            Assert.Contains(productos, f => f.Contains("ALMACEN CELAYA") && f.Contains("Inactivo"));
        });
    }

    [Fact]
    public async Task Abrir_OtroRol_NoAutorizado()
    {
        var cut = await Abrir("supervisor");

        cut.WaitForAssertion(() => Assert.Contains("¡No autorizado!", cut.Markup));
    }

    [Fact]
    public async Task BuscarOAnadir_SinPadre_AvisaCamposFaltantes()
    {
        var avisos = Avisos();
        var cut = await Abrir();

        // Tab 1 with no client chosen, so searching has no parent to search under.
        Elegir(cut, 1);
        Boton(cut, "search").Click();
        cut.WaitForAssertion(() => Assert.Single(avisos));
        Services.GetRequiredService<NotificationService>().Messages.Clear(); // closed: an equal one would not show again
        Elegir(cut, 2, "GRUPO COMERCIAL DEL NORTE");
        // A client alone is not enough to add a product account; the general account is also
        // needed.
        Boton(cut, "add_circle_outline").Click();

        cut.WaitForAssertion(() => Assert.Equal(new[] { "Campos necesarios faltantes", "Campos necesarios faltantes" }, avisos));
    }

    /// <summary>Adds a row on the current tab, types its fields (by placeholder) and saves it.</summary>
    static void Anadir(IRenderedComponent<ArbolEstructura> cut, params (string campo, string valor)[] campos)
    {
        Boton(cut, "add_circle_outline").Click();
        // Fields are found by placeholder once the new row is in edit mode.
        foreach (var (campo, valor) in campos) cut.WaitForElement($"input[placeholder='{campo}']").Change(valor);
        cut.Find("button[aria-label=Save]").Click();
        Listo(cut);
    }

    /// <summary>Waits until no row is being edited and nothing is loading.</summary>
    static void Listo(IRenderedComponent<ArbolEstructura> cut) =>
        cut.WaitForState(() => !cut.Markup.Contains("Cargando") && !cut.Markup.Contains("rz-datatable-loading") && !cut.Markup.Contains("aria-label=\"Save\""));

    [Fact]
    public async Task Anadir_EnCadaNivel_GuardaBajoSuPadre()
    {
        var cut = await Abrir();

        // The new client is then used as the parent on the next tab, so each level is saved under
        // the one just created.
        Anadir(cut, ("Nombre Cliente...", "HOTELES DEL GOLFO"), ("Nombre Carpeta en Evdania...", "HOTELES_GOLFO"));
        Elegir(cut, 1, "HOTELES DEL GOLFO");
        Anadir(cut, ("Nombre Cuenta General...", "RECEPCION"), ("Nombre CuentaUEN...", "UEN-601"));
        Elegir(cut, 2, "RECEPCION");
        Anadir(cut, ("Nombre Cuenta Producto...", "RECEPCION VERACRUZ"));

        cut.WaitForAssertion(() => Assert.Contains(Filas(cut, 2), f => f.Contains("RECEPCION VERACRUZ") && f.Contains("Activo")));
        var cliente = Store.ClientesGenerales.Single(c => c.NombreCliente == "HOTELES DEL GOLFO");
        var cuenta = Store.CuentasGenerales.Single(c => c.IdCatClienteGeneral == cliente.IdCatClienteGeneral);
        Assert.Equal(("RECEPCION", "UEN-601", true), (cuenta.NombreCuenta, cuenta.CuentaUEN, cuenta.IsActive));
        Assert.Equal("RECEPCION VERACRUZ", Store.CuentasProducto.Single(c => c.IdCatCuentaGeneral == cuenta.IdCatCuentaGeneral).Cuenta);
    }

    [Fact]
    public async Task Editar_GuardaYCancelarDescarta()
    {
        var cut = await Abrir();
        Elegir(cut, 1, "GRUPO COMERCIAL DEL NORTE");

        // The first edit button inside tab 1's panel, i.e. the first general account of the chosen
        // client.
        Boton(cut, "edit", 1).Click();
        cut.WaitForElement("input[placeholder='Nombre Cuenta General...']").Change("VENTAS PISO");
        cut.Find("button[aria-label=Save]").Click();
        Listo(cut);
        Boton(cut, "edit", 1).Click();
        cut.WaitForElement("input[placeholder='Nombre Cuenta General...']").Change("OTRO NOMBRE");
        // The second edit is cancelled, so only the first rename may reach the Store.
        cut.Find("button[aria-label=Cancel]").Click();
        Listo(cut);

        cut.WaitForAssertion(() => Assert.Contains(Filas(cut, 1), f => f.Contains("VENTAS PISO")));
        // Renaming keeps the account under client 1.
        Assert.Equal(("VENTAS PISO", 1), (Store.CuentasGenerales[0].NombreCuenta, Store.CuentasGenerales[0].IdCatClienteGeneral));
    }

    [Fact]
    public async Task Switch_DesactivaYActivaDeNuevo()
    {
        var cut = await Abrir();

        // The first switch on the page belongs to the first general client.
        cut.Find(".rz-switch").Click();
        cut.WaitForAssertion(() => Assert.False(Store.ClientesGenerales[0].isActive));
        cut.WaitForAssertion(() => Assert.Contains("Inactivo", Filas(cut, 0).First()));
        cut.Find(".rz-switch").Click();

        cut.WaitForAssertion(() => Assert.True(Store.ClientesGenerales[0].isActive));
    }

    [Theory]
    [InlineData(HttpStatusCode.InternalServerError, "Internal Server Error")]
    [InlineData(HttpStatusCode.Unauthorized, "Ingrese Nuevamente")]
    [InlineData((HttpStatusCode)0, "sin conexión")]
    public async Task Switch_SinGuardar_AvisaYLaFilaConservaSuEstado(HttpStatusCode falla, string aviso)
    {
        var avisos = Avisos();
        var cut = await Abrir();
        // Set after the page loads, so only the save made by the switch fails.
        Fallas["api/ClientesGenerales/updateClienteGeneral"] = falla;

        cut.Find(".rz-switch").Click();

        cut.WaitForAssertion(() =>
        {
            Assert.Contains(aviso, avisos);
            Assert.DoesNotContain("Cargando", cut.Markup);
            Assert.Contains("Activo", Filas(cut, 0).First());
            Assert.DoesNotContain("Inactivo", Filas(cut, 0).First());
        });
        // Checked outside the wait: once the row shows its old state, the Store must still hold it
        // active.
        Assert.True(Store.ClientesGenerales[0].isActive);
    }

    [Theory]
    [InlineData(HttpStatusCode.InternalServerError, "Internal Server Error")]
    [InlineData((HttpStatusCode)0, "sin conexión")]
    public async Task Guardar_SinRespuestaBuena_Avisa(HttpStatusCode falla, string aviso)
    {
        var avisos = Avisos();
        var cut = await Abrir();
        Fallas["api/ClientesGenerales/updateClienteGeneral"] = falla;

        Boton(cut, "edit", 0).Click();
        cut.WaitForElement("input[placeholder='Nombre Cliente...']").Change("OTRO NOMBRE");
        cut.Find("button[aria-label=Save]").Click();

        cut.WaitForAssertion(() =>
        {
            Assert.Contains(aviso, avisos);
            Assert.DoesNotContain("Cargando", cut.Markup);
        });
        // The failed save must not rename the client in the Store.
        Assert.NotEqual("OTRO NOMBRE", Store.ClientesGenerales[0].NombreCliente);
    }
}
