/*
 * Tests the employee termination ("baja") request form FormatoBaja, the list of saved requests and
 * the Excel report service. AbreYBusca signs in, renders a notification host into notes, navigates
 * to the form, passes step 1 and searches an employee number on step 2; LlenaYAvanza then picks
 * type, motive and sub-motive, writes a justification and advances to the last step, where the
 * tests submit the form. Results are checked in the notifications, the navigation URI, the Store's
 * SolicitudesBaja and the arguments passed to the mocked JS download module, whose base64 workbook
 * is opened with ClosedXML.
 */
using Bunit;
using ClosedXML.Excel;
using ControlRH.Client.Components;
using ControlRH.Client.Pages.SolitudBaja;
using ControlRH.Client.Services;
using ControlRH.Shared.Dto;
using Microsoft.Extensions.DependencyInjection;
using Radzen.Blazor;
using System.Net;
using Xunit;

namespace ControlRH.Tests;

public class BajasTests : PageTest
{
    /// <summary>
    /// Notification host; AbreYBusca renders it before the page so notices raised while searching
    /// are captured.
    /// </summary>
    IRenderedComponent<RadzenNotification> notes;

    /// <summary>Opens Formato de Baja, passes step 1 and searches the employee on step 2.</summary>
    async Task<IRenderedComponent<FormatoBaja>> AbreYBusca(int noEmpleado)
    {
        await SignIn("empleado");
        notes = Render<RadzenNotification>();
        // Navigating first puts the URI on /FormatoBaja, which the refused-request test checks the
        // page stays on.
        Nav.NavigateTo("/FormatoBaja");
        var cut = RenderPage<FormatoBaja>();
        // The first read-only input being filled shows that step 1's data has loaded before
        // advancing.
        cut.WaitForAssertion(() => Assert.Equal("Ventas Centro", cut.Find("input[readonly]").GetAttribute("value")));
        Siguiente(cut);
        cut.WaitForElement(".rz-spinner input").Change(noEmpleado.ToString());
        // Single fails the test if the current step shows more or fewer than one "Buscar" button.
        cut.FindAll("button").Single(b => b.TextContent.Contains("Buscar")).Click();
        return cut;
    }

    /// <summary>Only the selected step is rendered, so its "Siguiente" is the only one.</summary>
    static void Siguiente(IRenderedComponent<FormatoBaja> cut) =>
        cut.FindAll("button").Single(b => b.TextContent.Contains("Siguiente")).Click();

    /// <summary>
    /// Each dropdown is found by its item type, since type, motive and sub-motive use different
    /// DTOs; FindComponent takes the first one of that type.
    /// </summary>
    static void Elige<T>(IRenderedComponent<FormatoBaja> cut, string texto) =>
        cut.WaitForAssertion(() => cut.FindComponent<RadzenDropDown<T>>().FindAll("li").Single(li => li.TextContent.Contains(texto)).Click());

    /// <summary>Fills type, motive, sub-motive and justification, then goes through to the last step.</summary>
    static void LlenaYAvanza(IRenderedComponent<FormatoBaja> cut)
    {
        // Picked in this order, each after its parent, as the later choices are expected to appear
        // only once the previous one is set.
        Elige<CatTipoTerminacionDto>(cut, "Involuntaria");
        Elige<CatTerminacionMotivoDto>(cut, "Término de contrato");
        Elige<CatTerminacionSubMotivoDto>(cut, "Fin de proyecto");
        cut.Find("input[name=JustificaciónBaja]").Change("Concluyó el proyecto");
        // Three steps from the search step reach the last one, which holds the submit form.
        Siguiente(cut);
        Siguiente(cut);
        Siguiente(cut);
    }

    [Fact]
    public async Task FormatoBaja_SavesTheRequestDownloadsItsReportAndGoesHome()
    {
        var modulo = JSInterop.SetupModule("./scripts/DescargaExcel.js");
        // The void result lets the page's download call complete so the page can go on to navigate
        // home.
        modulo.SetupVoid("saveExcelFile", _ => true).SetVoidResult();
        var cut = await AbreYBusca(2001);
        cut.WaitForAssertion(() => Assert.Equal("Luis Ramírez Ortiz", cut.Find("input[name=NombrePersonalBaja]").GetAttribute("value")));
        notes.WaitForAssertion(() => Assert.Contains("Empleado encontrado", notes.Markup));
        LlenaYAvanza(cut);

        cut.Find("form").Submit();

        // The first xlsx ClosedXML builds in a process takes a while.
        cut.WaitForAssertion(() => Assert.Equal("http://localhost/", Nav.Uri), TimeSpan.FromSeconds(10));
        notes.WaitForAssertion(() => Assert.Contains("Se guardó la Baja del empleado 2001", notes.Markup));
        var guardada = Store.SolicitudesBaja.Single(s => s.NumeroEmpleado == 2001);
        Assert.Equal(("VTC00042", "Fin de proyecto", "Concluyó el proyecto"), (guardada.GClave, guardada.DescripcionSubMotivoTerminacion, guardada.JustificacionBaja));
        // Argument 0 is the file name, argument 1 the workbook as base64.
        var descarga = modulo.Invocations["saveExcelFile"].Single().Arguments;
        Assert.StartsWith("ReporteBaja_2001_", (string)descarga[0]);
        using var libro = new XLWorkbook(new MemoryStream(Convert.FromBase64String((string)descarga[1])));
        // All used cells of the first sheet as text, so the assertions do not depend on cell
        // positions.
        var celdas = libro.Worksheet(1).CellsUsed().Select(c => c.GetString()).ToList();
        Assert.Contains("Luis Ramírez Ortiz", celdas);
        Assert.Contains("Término de contrato", celdas);
    }

    [Fact]
    public async Task FormatoBaja_UnknownEmployee_WarnsAndStepTwoDoesNotPass()
    {
        var cut = await AbreYBusca(9999);

        notes.WaitForAssertion(() => Assert.Contains("No se encontró al empleado", notes.Markup));
        Siguiente(cut);
        notes.WaitForAssertion(() => Assert.Contains("Personal para Baja: El campo 'Número Empleado' debe ser llenado", notes.Markup));
        cut.WaitForAssertion(() => Assert.Contains("Buscar Empleado", cut.Markup));
    }

    [Fact]
    public async Task FormatoBaja_SecondRequestForTheSameEmployee_IsRefused()
    {
        var cut = await AbreYBusca(2002);
        notes.WaitForAssertion(() => Assert.Contains("Empleado encontrado", notes.Markup));
        LlenaYAvanza(cut);
        // A conflicting request for the same employee is added between filling the form and
        // submitting it, under a lock on the shared Store.
        lock (Store) Store.SolicitudesBaja.Add(new FormatoBajaDto { IdFormatoBaja = 9, NumeroEmpleado = 2002 });

        cut.Find("form").Submit();

        notes.WaitForAssertion(() => Assert.Contains("No se logró realizar la baja del empleado 2002", notes.Markup));
        Assert.EndsWith("/FormatoBaja", Nav.Uri);
        // Only the pre-added request exists, so the refused submit stored nothing.
        Assert.Single(Store.SolicitudesBaja, s => s.NumeroEmpleado == 2002);
    }

    [Fact]
    public async Task FormatoBaja_RoleNotAllowed_SeesUnauthorized()
    {
        await SignIn("nomina");
        var cut = RenderPage<FormatoBaja>();

        // FindComponent throws until the Unauthorized component renders, so the wait retries until
        // it does.
        cut.WaitForAssertion(() => cut.FindComponent<Unauthorized>());
    }

    [Fact]
    public async Task BajasRealizadas_ListsTheSavedRequests()
    {
        await SignIn("nomina");
        // Added next to the seeded requests; the grid must show both the new and the existing
        // ones.
        lock (Store) Store.SolicitudesBaja.Add(new FormatoBajaDto { IdFormatoBaja = 2, NumeroEmpleado = 2005, NombrePersonalBaja = "Raúl Flores Díaz" });
        var cut = RenderPage<GridBajas>();

        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Raúl Flores Díaz", cut.Markup);
            Assert.Contains("Karla Mendoza Luna", cut.Markup);
            Assert.Contains("Cambio de residencia", cut.Markup);
            Assert.Contains("VTC00044", cut.Markup);
        });
    }

    [Theory]
    [InlineData("api/SolicitudBaja/GeneraExcelBajas")]
    [InlineData("api/PuestoActivacion/GeneraExcelVacantes")]
    [InlineData("api/Activacion/getReporteByActivacion")]
    public async Task ReporteExcel_ErrorStatus_DownloadsNothing(string ruta)
    {
        var modulo = JSInterop.SetupModule("./scripts/DescargaExcel.js");
        var token = (await SignIn("rhtotal")).Token;
        var reportes = Services.GetRequiredService<IServiceReporteExcel>();
        // The failing route is chosen per case, and the switch calls the service method that uses
        // it.
        Fallas[ruta] = HttpStatusCode.InternalServerError;

        await (ruta switch
        {
            "api/SolicitudBaja/GeneraExcelBajas" => reportes.GeneraExcelBajas(2006, token),
            "api/PuestoActivacion/GeneraExcelVacantes" => reportes.GeneraExcelVacantes(token, new List<VacanteDto> { new() { IdActivacion = 2 } }),
            _ => reportes.GeneraExcelReporteActivacion(token, 2)
        });

        // No module invocation means no file was handed to the browser on an error status.
        Assert.Empty(modulo.Invocations);
    }

    [Fact]
    public async Task FormatoBaja_SearchFails_ReportsAndClosesTheBusyDialog()
    {
        // Busy dialogs render into this host, so its markup shows whether "Cargando" is still
        // open.
        var dialogo = Render<RadzenDialog>();
        // Literal 0 converts to HttpStatusCode without a cast and marks a search that gets no
        // response.
        Fallas["api/PuestoActivacion/BuscaEmpleadoPuestoActivacion"] = 0;

        await AbreYBusca(2001);

        notes.WaitForAssertion(() => Assert.Contains("Hubo un problema. Recargue página", notes.Markup));
        dialogo.WaitForAssertion(() => Assert.DoesNotContain("Cargando", dialogo.Markup));
    }

    [Fact]
    public async Task FormatoBaja_JumpAheadAfterStepTwoFails_StaysOnStepTwo()
    {
        var cut = await AbreYBusca(2001);
        notes.WaitForAssertion(() => Assert.Contains("Empleado encontrado", notes.Markup));
        // Type, motive and sub-motive are picked before leaving step two, so all those fields are
        // already filled.
        Elige<CatTipoTerminacionDto>(cut, "Involuntaria");
        Elige<CatTerminacionMotivoDto>(cut, "Término de contrato");
        Elige<CatTerminacionSubMotivoDto>(cut, "Fin de proyecto");
        cut.Find("input[name=JustificaciónBaja]").Change("Concluyó el proyecto");
        Siguiente(cut);
        // Going back to step two allows the employee to be replaced by an unknown number.
        Paso(cut, "Personal para Baja");
        cut.WaitForElement(".rz-spinner input").Change("9999");
        cut.WaitForAssertion(() => cut.FindAll("button").Single(b => b.TextContent.Contains("Buscar")).Click());
        notes.WaitForAssertion(() => Assert.Contains("No se encontró al empleado", notes.Markup));

        // Jumping straight to a later step still validates step two, which now has no employee.
        Paso(cut, "Adeudos y Finiquito");

        notes.WaitForAssertion(() => Assert.Contains("Personal para Baja: El campo 'Número Empleado' debe ser llenado", notes.Markup));
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Buscar Empleado", cut.Markup);
            Assert.DoesNotContain("Adeudos ante la Empresa", cut.Markup);
        });
    }

    static void Paso(IRenderedComponent<FormatoBaja> cut, string titulo) =>
        cut.WaitForAssertion(() => cut.FindAll(".rz-steps li").Single(li => li.TextContent.Contains(titulo)).QuerySelector("[blazor\\:onclick]").Click());
}
