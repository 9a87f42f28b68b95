using AngleSharp.Dom;
using Bunit;
using ControlRH.Client.Pages.DashboardPO;
using Radzen.Blazor;
using Xunit;

namespace ControlRH.Tests;

public class ActivacionTests : PageTest
{
    IRenderedComponent<RadzenComponents> dialogs;

    async Task<IRenderedComponent<DashboardPO>> AbreDashboard()
    {
        await SignIn("gestion");
        dialogs = Render<RadzenComponents>();
        var cut = RenderPage<DashboardPO>();
        cut.WaitForAssertion(() => Assert.Contains("Apertura de tienda", cut.Markup), TimeSpan.FromSeconds(10));
        return cut;
    }

    /// <summary>Clicks a button of the page (the first whose text has it) and waits for the loaded form.</summary>
    void AbreFormato(IRenderedComponent<DashboardPO> cut, string boton, int fila = 0)
    {
        cut.FindAll("button").Where(b => b.TextContent.Contains(boton)).ElementAt(fila).Click();
        dialogs.WaitForAssertion(() => Assert.Contains("Siguiente", dialogs.Markup), TimeSpan.FromSeconds(10));
    }

    void Boton(string texto) => dialogs.FindAll("button").First(b => b.TextContent.Contains(texto)).Click();

    void Elige(string placeholder, string opcion) =>
        dialogs.FindAll(".rz-dropdown").First(d => d.QuerySelector(".rz-dropdown-label")?.TextContent.Trim() == placeholder)
            .QuerySelectorAll("li").First(li => li.TextContent.Trim() == opcion).Click();

    [Fact]
    public async Task GridActivaciones_ExpandirMuestraPosicionesYPersonal()
    {
        var cut = await AbreDashboard();
        Assert.Contains("Temporada alta", cut.Markup);

        cut.FindAll(".rz-row-toggler")[1].Click();
        cut.WaitForAssertion(() => Assert.Contains("MTYPRO-2", cut.Markup));
        Assert.Contains("MTYPRO 1 - 2", cut.Markup);
        Assert.Contains("$ 380.00", cut.Markup);
        Assert.DoesNotContain("MTYPRO-3", cut.Markup);
    }

    [Fact]
    public async Task NuevaActivacion_Paso1SinNumero_SeNombraYNoAvanza()
    {
        var cut = await AbreDashboard();
        AbreFormato(cut, "Nueva activación");
        Elige("Seleccione Cliente", "Comercial del Norte");
        dialogs.WaitForAssertion(() => Elige("Seleccione División", "Ventas"));
        dialogs.WaitForAssertion(() => Elige("Seleccione Unidad de Negocio", "Monterrey Centro"));
        dialogs.WaitForAssertion(() => Assert.Contains("101.000", dialogs.Markup));

        Boton("Siguiente");
        dialogs.WaitForAssertion(() => Assert.Contains("Campo Núm de Proyecto u Odt.", dialogs.Markup));
        Assert.Contains("Monterrey Centro", dialogs.Markup);
        Assert.DoesNotContain("PO Mínimo", dialogs.Markup);
    }
}
