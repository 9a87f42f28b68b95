/*
 * Drives the request-and-category page through a bUnit render as a signed-in user, and checks both
 * the markup and the in-memory Store after requests are submitted, validated, approved, deleted,
 * edited and toggled. Each test starts with Abrir, which sets the shared cut field and hooks the
 * notification service into avisos, so every later helper depends on it having run. Filas(0) reads
 * the first tab's grid (approved positions with a category) and Filas(1) the second (pending
 * requests). Failures are injected by putting an HTTP status into Fallas under an API route just
 * before the action that calls it.
 */
using AngleSharp.Dom;
using Bunit;
using ControlRH.Client.Pages.SolicitudCat;
using Microsoft.Extensions.DependencyInjection;
using Radzen;
using Radzen.Blazor;
using System.Net;
using Xunit;

namespace ControlRH.Tests;

public class SolicitudCategoriaTests : PageTest
{
    /// <summary>
    /// Assigned only by Abrir; every helper below reads it.
    /// </summary>
    IRenderedComponent<SolicitudCategoria> cut;
    /// <summary>
    /// Each notification lands here as Summary followed directly by Detail, in arrival order, so a
    /// test can compare the whole sequence.
    /// </summary>
    readonly List<string> avisos = new();

    /// <summary>
    /// Default client, account and product-account entries, picked in this order by Abrir.
    /// </summary>
    static readonly string[] Monterrey = { "GRUPO COMERCIAL DEL NORTE", "VENTAS MOSTRADOR", "MOSTRADOR MONTERREY" };

    /// <summary>Signs in, opens the page and picks client, account and product account (MOSTRADOR MONTERREY unless given).</summary>
    async Task Abrir(string alias = "rhtotal", bool elegir = true, string[] ruta = null)
    {
        // Subscribed before signing in and rendering so notifications raised during the first load
        // are also captured. NewItems is null on a reset, which adds nothing.
        Services.GetRequiredService<NotificationService>().Messages.CollectionChanged += (_, e) =>
            avisos.AddRange(e.NewItems?.Cast<NotificationMessage>().Select(m => m.Summary + m.Detail) ?? []);
        await SignIn(alias);
        cut = RenderPage<SolicitudCategoria>();
        // Dropdowns can only be used once the "Cargando" text has left the markup.
        cut.WaitForState(() => !cut.Markup.Contains("Cargando"));
        if (!elegir) return;
        // Each choice waits for its own list item, because the next dropdown is filled only after
        // the previous pick.
        foreach (var opcion in ruta ?? Monterrey) Elegir(opcion);
        // Selection is complete when the first tab's grid shows rows.
        cut.WaitForAssertion(() => Assert.NotEmpty(Filas(0)));
    }

    void Elegir(string opcion)
    {
        cut.WaitForElement($"li[aria-label='{opcion}']");
        Clic(() => cut.Find($"li[aria-label='{opcion}']"));
    }

    /// <summary>
    /// Takes the first form field whose text contains the label, so a label that also appears
    /// inside an earlier field's text matches that field instead. Returns its input, textarea or
    /// switch.
    /// </summary>
    IElement Campo(string etiqueta) =>
        cut.FindAll("form .rz-form-field").First(f => f.TextContent.Contains(etiqueta)).QuerySelector("input, textarea, .rz-switch");

    /// <summary>
    /// Index 0 is the approved-positions tab and index 1 the pending-requests tab.
    /// </summary>
    List<IElement> Filas(int tab) => cut.FindAll("div[role=tabpanel]")[tab].QuerySelectorAll("tbody tr").ToList();

    /// <summary>Finds and clicks in one go: the page re-renders while answers come in.</summary>
    void Clic(Func<IElement> elemento) => cut.InvokeAsync(() => elemento().Click()).GetAwaiter().GetResult();

    /// <summary>
    /// The request form is found by its "Enviar solicitud" text, so other forms on the page are
    /// ignored.
    /// </summary>
    void Enviar() => Clic(() => cut.FindAll("form").First(f => f.TextContent.Contains("Enviar solicitud")).QuerySelector("button[type=submit]"));

    /// <summary>
    /// Radzen icon buttons render the icon name as their text, so "edit" or "delete" identifies a
    /// button.
    /// </summary>
    static IElement Boton(IElement dentro, string icono) => dentro.QuerySelectorAll("button").First(b => b.TextContent.Trim() == icono);

    void Tab(int tab)
    {
        // Waits first because the tab headers can be replaced while data is still loading.
        cut.WaitForState(() => !cut.Markup.Contains("Cargando"));
        Clic(() => cut.FindAll("a[role=tab]")[tab]);
        // The switch is complete once the grid's loading class is gone.
        cut.WaitForAssertion(() => Assert.DoesNotContain("rz-datatable-loading", cut.Markup));
    }

    void NuevaSolicitud(string cuentaProducto = "MOSTRADOR MONTERREY")
    {
        // The add button is recognised by its icon text. The form must then prefill Cuenta
        // Producto with the account chosen in Abrir.
        Clic(() => cut.FindAll("button").First(b => b.TextContent.Trim() == "add_circle_outline"));
        cut.WaitForAssertion(() => Assert.Equal(cuentaProducto, Campo("Cuenta Producto").GetAttribute("value")));
    }

    /// <summary>Puts a pending request of MOSTRADOR MONTERREY in edit mode.</summary>
    IElement Aprobar(string nombrePublico)
    {
        Tab(1);
        Clic(() => Boton(Filas(1).First(f => f.TextContent.Contains(nombrePublico)), "edit"));
        // The row in edit mode is the one that shows a Save button.
        return cut.WaitForElement("div[role=tabpanel] tr:has(button[aria-label=Save])");
    }

    [Fact]
    public async Task Elegir_ListaLosPuestosAprobados()
    {
        await Abrir();

        var filas = Filas(0).Select(f => f.TextContent).ToList();
        // The default path lists four approved positions, including an inactive one with a $300.00
        // amount.
        Assert.Equal(4, filas.Count);
        Assert.Contains(filas, f => f.Contains("VEN-03") && f.Contains("Inactivo") && f.Contains("$300.00"));
    }

    [Fact]
    public async Task SinCuentaProducto_AvisaCamposFaltantes()
    {
        // Without picks the product account stays empty, and opening the pending tab raises the
        // missing-fields notification.
        await Abrir(elegir: false);

        Tab(1);

        cut.WaitForAssertion(() => Assert.Contains("Error: Campos necesarios faltantes", avisos));
    }

    [Fact]
    public async Task Solicitar_GuardaLaSolicitud()
    {
        await Abrir("supervisor");
        NuevaSolicitud();

        Elegir("Supervisión");
        // Stored as 455.50m, as the assertion below checks.
        Campo("Sueldo diario").Change("455.5");
        Campo("Nombre Público").Change("Jefe de turno");
        Campo("Funciones").Change("Coordina el turno de la tarde");
        // The switch reveals the prize fields. The wait targets an input whose field has no inline
        // display style, meaning it is now shown.
        Clic(() => Campo("Premios Economicos"));
        cut.WaitForElement(".rz-form-field:not([style*='display']) input");
        Campo("Premio de Asistencia Diario").Change("20");
        Enviar();

        cut.WaitForAssertion(() => Assert.Contains("OK: Solicitud de puesto Jefe de turno enviada", avisos));
        var puesto = Store.Puestos.Last();
        // A new request is stored with an empty category and IsActive false. It is tied to product
        // account 1 and to creator id 3.
        Assert.Equal((1, "Supervisión", 455.50m, "", false, 3), (puesto.IdCatCuentaProducto, puesto.NombreNivelesPuesto, puesto.SueldoDiario, puesto.Categoria, puesto.IsActive, puesto.CreatedByIdUsuario));
        Assert.Equal((true, 20m, false), (puesto.Premios, puesto.PremioAsistencia, puesto.Ayudas));
        // A successful submit closes the new-request form.
        cut.WaitForAssertion(() => Assert.DoesNotContain("Solicitud de nuevo puesto", cut.Markup));
    }

    [Fact]
    public async Task Solicitar_Cliente23_ConservaLaCaja()
    {
        await Abrir(ruta: new[] { "TIENDAS DE CONVENIENCIA ORIENTE", "OPERACION TIENDAS", "TIENDAS PUEBLA" });
        NuevaSolicitud("TIENDAS PUEBLA");

        Elegir("Operativo");
        Campo("Sueldo diario").Change("300");
        Campo("Nombre Público").Change("Cajero de tienda");
        Campo("Funciones").Change("Cobro en caja");
        Campo("Caja").Change("Caja 5");
        Enviar();

        cut.WaitForAssertion(() => Assert.Contains("OK: Solicitud de puesto Cajero de tienda enviada", avisos));
        // For this path the request goes to product account 7 and keeps the Caja text unchanged.
        Assert.Equal((7, "Caja 5"), (Store.Puestos.Last().IdCatCuentaProducto, Store.Puestos.Last().Caja));
    }

    [Fact]
    public async Task Solicitar_SinCampo_LoNombra()
    {
        await Abrir();
        NuevaSolicitud();

        // An empty submit reports only the first missing field (level). After the level and salary
        // are filled, the next submit reports the public name. The result is exactly the two
        // notifications asserted below.
        Enviar();
        Elegir("Operativo");
        Campo("Sueldo diario").Change("300");
        Enviar();

        Assert.Equal(new[] { "Error: Campo Nivel de puesto.Seleccione un Nivel de puesto", "Error: Campo Nombre PúblicoIngrese una Nombre Público" }, avisos);
        // Validation failures add nothing: the Store still holds nine positions.
        Assert.Equal(9, Store.Puestos.Count);
    }

    [Fact]
    public async Task Aprobar_ConPuestoYCategoria_PasaAAprobados()
    {
        await Abrir();
        var fila = Aprobar("Coordinador de tienda");

        // Input 0 is the position name and input 1 the category. The lowercase "ven-04" is stored
        // and shown as "VEN-04".
        fila.QuerySelectorAll("input")[0].Change("COORDINADOR DE TIENDA");
        fila.QuerySelectorAll("input")[1].Change("ven-04");
        // Save stays disabled until both values are valid.
        cut.WaitForAssertion(() => Assert.False(cut.Find("button[aria-label=Save]").HasAttribute("disabled")));
        Clic(() => cut.Find("button[aria-label=Save]"));

        cut.WaitForAssertion(() => Assert.Contains(Filas(0), f => f.TextContent.Contains("VEN-04")));
        var puesto = Store.Puestos.Single(p => p.IdCatPuesto == 5);
        // Approval activates the position and records approver 1001.
        Assert.Equal(("VEN-04", "COORDINADOR DE TIENDA", true, 1001), (puesto.Categoria, puesto.Puesto, puesto.IsActive, puesto.IsActiveByIdUsuario));
    }

    [Fact]
    public async Task Aprobar_CategoriaOcupada_NoSePuedeGuardar()
    {
        await Abrir();
        var fila = Aprobar("Coordinador de tienda");

        fila.QuerySelectorAll("input")[0].Change("COORDINADOR DE TIENDA");
        // "ven-01" is already used by an approved position, so the row shows a message and Save
        // stays disabled.
        fila.QuerySelectorAll("input")[1].Change("ven-01");

        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Ingrese una Categoria disponible.", cut.Find("tr:has(button[aria-label=Save])").TextContent);
            Assert.True(cut.Find("button[aria-label=Save]").HasAttribute("disabled"));
        });
    }

    [Fact]
    public async Task Eliminar_Confirmado_QuitaLaSolicitud()
    {
        // The dialog host is rendered before the page so the delete confirmation has somewhere to
        // appear.
        var dialogo = Render<RadzenDialog>();
        await Abrir();
        Tab(1);

        Clic(() => Boton(Filas(1).First(f => f.TextContent.Contains("Cajero de mostrador")), "delete"));
        dialogo.WaitForElement("button");
        await dialogo.InvokeAsync(() => dialogo.FindAll("button").First(b => b.TextContent.Contains("Sí")).Click());

        cut.WaitForAssertion(() => Assert.Contains("OK: Solicitud de puesto Cajero de mostrador eliminada", avisos));
        Assert.DoesNotContain(Store.Puestos, p => p.IdCatPuesto == 4);
        // The tab is reopened to reload the grid, which then leaves one pending request.
        Tab(1);
        cut.WaitForAssertion(() => Assert.Single(Filas(1)));
    }

    [Fact]
    public async Task EditarPuesto_GuardaElCambio()
    {
        await Abrir();

        Clic(() => Boton(Filas(0).First(f => f.TextContent.Contains("VEN-02")), "edit"));
        cut.WaitForElement("tr:has(button[aria-label=Save]) input").Change("JEFE DE PISO");
        Clic(() => cut.Find("button[aria-label=Save]"));

        cut.WaitForAssertion(() => Assert.Contains(Filas(0), f => f.TextContent.Contains("JEFE DE PISO")));
        Assert.Equal("JEFE DE PISO", Store.Puestos.Single(p => p.Categoria == "VEN-02").Puesto);
    }

    [Fact]
    public async Task Switch_DesactivaYActivaElPuesto()
    {
        await Abrir();

        // The first row's switch toggles Store.Puestos[0] directly. Its text changes to
        // "Inactivo".
        Clic(() => Filas(0)[0].QuerySelector(".rz-switch"));
        cut.WaitForAssertion(() => Assert.False(Store.Puestos[0].IsActive));
        cut.WaitForAssertion(() => Assert.Contains("Inactivo", Filas(0)[0].TextContent));
        Clic(() => Filas(0)[0].QuerySelector(".rz-switch"));

        cut.WaitForAssertion(() => Assert.True(Store.Puestos[0].IsActive));
    }

    [Theory]
    [InlineData(HttpStatusCode.InternalServerError, "InternalServerError")]
    [InlineData((HttpStatusCode)0, "sin conexión")]
    public async Task Solicitar_EnvioFallido_AvisaYElGridDejaDeCargar(HttpStatusCode falla, string aviso)
    {
        await Abrir();
        NuevaSolicitud();
        Elegir("Operativo");
        Campo("Sueldo diario").Change("300");
        Campo("Nombre Público").Change("Cajero");
        Campo("Funciones").Change("Cobro");
        // Set after the form is filled so that earlier loads are not affected.
        Fallas["api/CatPuesto/crearPuestoCategoria"] = falla;

        Enviar();

        cut.WaitForAssertion(() => Assert.Contains(avisos, a => a.Contains(aviso)));
        // After a failure the grid's loading indicator must still be cleared.
        cut.WaitForAssertion(() => Assert.DoesNotContain("rz-datatable-loading", cut.Markup));
    }

    [Fact]
    public async Task Switch_SinConexion_AvisaYElPuestoQuedaComoEstaba()
    {
        await Abrir();
        // The switch toggle is failed through the same route that creating a request uses.
        Fallas["api/CatPuesto/crearPuestoCategoria"] = 0;

        Clic(() => Filas(0)[0].QuerySelector(".rz-switch"));

        cut.WaitForAssertion(() => Assert.Contains(avisos, a => a.Contains("sin conexión")));
        // The comparison is case-sensitive, so "Activo" does not match the lowercase "activo"
        // inside "Inactivo".
        cut.WaitForAssertion(() => Assert.Contains("Activo", Filas(0)[0].TextContent));
        Assert.True(Store.Puestos[0].IsActive);
    }
}
