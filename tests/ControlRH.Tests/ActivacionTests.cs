using Bunit;
using ControlRH.Client.Pages.DashboardPO;
using Xunit;

namespace ControlRH.Tests;

public class ActivacionTests : PageTest
{
    [Fact]
    public async Task GridActivaciones_ExpandirMuestraPosicionesYPersonal()
    {
        await SignIn("gestion");
        var cut = RenderPage<DashboardPO>();
        cut.WaitForAssertion(() => Assert.Contains("Apertura de tienda", cut.Markup));
        Assert.Contains("Temporada alta", cut.Markup);

        cut.FindAll(".rz-row-toggler")[1].Click();
        cut.WaitForAssertion(() => Assert.Contains("MTYPRO-2", cut.Markup));
        Assert.Contains("MTYPRO 1 - 2", cut.Markup);
        Assert.Contains("$ 380.00", cut.Markup);
        Assert.DoesNotContain("MTYPRO-3", cut.Markup);
    }
}
