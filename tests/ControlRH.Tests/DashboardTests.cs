/*
 * Signs in with a role and renders the dashboard page inside the cascaded layout. It checks that
 * each of the nine cards opens its own panel and that the back button brings back the full card
 * list. It also checks that a daily total takes its decimal separator from the formatting culture,
 * not the interface culture.
 */
using System.Globalization;
using Bunit;
using ControlRH.Client.Pages.DashboardPO;
using Xunit;

namespace ControlRH.Tests;

public class DashboardTests : PageTest
{
    [Fact]
    public async Task Dashboard_CardOpensItsPanel_BackShowsTheCards()
    {
        await SignIn("direccion");
        var cut = RenderPage<DashboardPO>();
        cut.WaitForAssertion(() => Assert.Contains("DIRECCIÓN", cut.Markup));
        Assert.Equal("Dashboard", Layout.HeadBarTitle);

        // Each card's exact text is paired with the heading its panel must show in its h3.
        var panels = new[] { ("DIRECCIÓN", "DashDireccion"), ("OPERACIONES", "DashOperaciones"), ("SIGA", "DashSiga"),
            ("TEMPORALES", "DashTemporales"), ("REGION", "DashRegion"), ("ESTADISTICAS", "DashEstadisticas"),
            ("CUENTA", "DashCuenta"), ("RECLUTADOR", "DashReclutador"), ("ADMON", "DashAdmon") };
        foreach (var (card, panel) in panels)
        {
            // Single with a trimmed whole-text match needs exactly one card per label, so a card
            // whose text merely contains the label does not count.
            cut.FindAll(".rz-card").Single(c => c.TextContent.Trim() == card).Click();
            cut.WaitForAssertion(() =>
            {
                Assert.Equal(panel, cut.Find("h3").TextContent);
                // The check is case-sensitive, so the "DashOperaciones" heading does not match it.
                // Its absence shows that the card list is hidden while any panel is open.
                Assert.DoesNotContain("OPERACIONES", cut.Markup);
            });

            // The open panel's back button is taken to be the first button in the markup.
            cut.Find("button").Click();
            cut.WaitForAssertion(() =>
            {
                Assert.Empty(cut.FindAll("h3"));
                // Only cards whose text is one of the nine labels are counted, so any other card
                // on the page does not change the expected nine.
                Assert.Equal(9, cut.FindAll(".rz-card").Count(c => panels.Any(p => p.Item1 == c.TextContent.Trim())));
            });
        }
    }

    [Fact]
    public async Task Activaciones_TotalDiario_ConSeparadorDecimalDistintoEnLaInterfaz()
    {
        // The current cultures are ambient, so they are saved here and restored in finally;
        // otherwise later tests would run under en-US and es-ES.
        var (cultura, interfaz) = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture);
        (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture) = (new CultureInfo("en-US"), new CultureInfo("es-ES"));
        try
        {
            await SignIn("gestion");
            var cut = RenderPage<DashboardPO>();
            cut.WaitForAssertion(() => Assert.Contains("Temporada alta", cut.Markup));

            // Index 1 expands the second row, whose detail holds the daily total.
            cut.FindAll(".rz-row-toggler")[1].Click();

            cut.WaitForAssertion(() => Assert.Contains("$ 380.00", cut.Markup));
        }
        finally
        {
            (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture) = (cultura, interfaz);
        }
    }
}
