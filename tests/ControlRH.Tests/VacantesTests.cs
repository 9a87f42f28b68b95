/*
 * Renders the PO dashboard together with a RadzenComponents host for its dialogs. Abre expands the
 * activation with folio 2 (row 0) and opens one of its vacancy dialogs: assign, disability or keep
 * collaborators. Tests drive the page through the cut field and the dialog through the dialogs
 * field. Because renders replace elements, lookups are repeated through Haz and WaitForAssertion
 * until they succeed. Results are read from the in-memory Store: Puesto returns a gclave's
 * employee number and status id. Fallas injects an HTTP failure for one route.
 */
using AngleSharp.Dom;
using Bunit;
using ControlRH.Client.Pages.DashboardPO;
using Radzen.Blazor;
using Xunit;

namespace ControlRH.Tests;

/// <summary>The vacancy dialogs, opened from the dashboard's activations grid (row 0 is folio 2, row 1 folio 1).</summary>
public class VacantesTests : PageTest
{
    /// <summary>
    /// Rendered before the page so that dialogs opened by the page appear inside it.
    /// </summary>
    IRenderedComponent<RadzenComponents> dialogs;
    IRenderedComponent<DashboardPO> cut;

    /// <summary>Expands folio 2 and clicks the <paramref name="fila"/>-th button of the grid named so.</summary>
    async Task Abre(string boton, int fila, string espera)
    {
        await SignIn("rhtotal");
        dialogs = Render<RadzenComponents>();
        cut = RenderPage<DashboardPO>();
        cut.WaitForAssertion(() => Assert.Contains("Temporada alta", cut.Markup));
        // Retried until the grid rows exist. Toggler 0 expands folio 2.
        cut.WaitForAssertion(() => cut.FindAll(".rz-row-toggler")[0].Click());
        cut.WaitForAssertion(() => Assert.Contains("DIMJ890720EF3", cut.Markup));
        // Among buttons whose text contains boton, the fila-th one is clicked. For example, fila 0
        // is the first row offering that action.
        cut.WaitForAssertion(() => cut.FindAll("button").Where(b => b.TextContent.Contains(boton)).ElementAt(fila).Click());
        // The dialog counts as open once the expected text appears.
        dialogs.WaitForAssertion(() => Assert.Contains(espera, dialogs.Markup));
    }

    /// <summary>
    /// Takes the first button whose text contains texto. A longer label containing the same word
    /// would therefore match too.
    /// </summary>
    IElement Boton(string texto) => dialogs.FindAll("button").First(b => b.TextContent.Contains(texto));

    /// <summary>Finds and acts again when a render replaced the element in between.</summary>
    void Haz(Action accion) => dialogs.WaitForAssertion(accion);

    /// <summary>
    /// Re-finds the button on every read, so it always reflects the latest render.
    /// </summary>
    bool ConfirmarActivo => !Boton("Confirmar").HasAttribute("disabled");

    (int?, int?) Puesto(string gclave)
    {
        // Single throws if the gclave is missing or repeated in the Store.
        var p = Store.PuestosActivacion.Single(p => p.GclaveCompleta == gclave);
        return (p.NoEmpleado, p.IdCatEstatusPuestoActivacion);
    }

    [Fact]
    public async Task AsignarVacante_ConUnaAlta()
    {
        await Abre("Asignar", 0, "María Fernanda");
        dialogs.WaitForAssertion(() => Assert.DoesNotContain("Ricardo", dialogs.Markup));

        // A search with no match hides every candidate. Shortening the text to a prefix of one RFC
        // then leaves only that candidate.
        Haz(() => dialogs.Find("#search").Input("HERJX"));
        dialogs.WaitForAssertion(() => Assert.DoesNotContain("José", dialogs.Markup));
        Haz(() => dialogs.Find("#search").Input("HERJ"));
        dialogs.WaitForAssertion(() =>
        {
            Assert.Contains("José", dialogs.Markup);
            Assert.DoesNotContain("María Fernanda", dialogs.Markup);
        });
        Haz(() => Boton("Asignar").Click());
        // Choosing a candidate shows its RFC before confirming.
        dialogs.WaitForAssertion(() => Assert.Contains("HERJ880704LK9", dialogs.Markup));
        Haz(() => Boton("Confirmar").Click());

        cut.WaitForAssertion(() => Assert.Contains("José Hernández Ruiz", cut.Markup));
        // MTYPRO-5 receives employee 4002 with status 5. The postal code text is stored as the
        // number 64010.
        Assert.Equal((4002, 5), Puesto("MTYPRO-5"));
        Assert.Equal(64010, Store.PuestosActivacion.Single(p => p.GclaveCompleta == "MTYPRO-5").CodigoPostal);
    }

    [Fact]
    public async Task AsignarVacante_AltaSinRfc_SeListaYSeBusca()
    {
        // An alta with a null Rfc is still listed on opening, and is excluded once a search text
        // is typed.
        Store.Altas.Single(a => a.Empleado == 4003).Rfc = null;
        await Abre("Asignar", 0, "Carla");
        Haz(() => dialogs.Find("#search").Input("HERJ"));
        dialogs.WaitForAssertion(() =>
        {
            Assert.Contains("José", dialogs.Markup);
            Assert.DoesNotContain("Carla", dialogs.Markup);
        });
    }

    [Fact]
    public async Task AsignarVacante_CodigoPostalNoNumerico_AvisaYCierra()
    {
        // A postal code with a space cannot be stored as a number.
        Store.Altas.Single(a => a.Empleado == 4002).Codigo_Postal = "64 010";
        await Abre("Asignar", 0, "José");
        // Takes the second button containing "Asignar", whereas Boton would take the first.
        Haz(() => dialogs.FindAll("button").Where(b => b.TextContent.Contains("Asignar")).ElementAt(1).Click());
        dialogs.WaitForAssertion(() => Assert.Contains("HERJ880704LK9", dialogs.Markup));
        Haz(() => Boton("Confirmar").Click());

        dialogs.WaitForAssertion(() =>
        {
            // The dialog closes and a message quoting the invalid value remains in the markup.
            Assert.Contains("64 010", dialogs.Markup);
            Assert.Empty(dialogs.FindAll(".rz-dialog"));
        });
        // Nothing is assigned: MTYPRO-5 stays without an employee and with status 1.
        Assert.Equal((null, 1), Puesto("MTYPRO-5"));
    }

    /// <summary>Opens "Incapacidad" on Luis (MTYPRO-3 of folio 2), writes the reasons and gives a folio.</summary>
    async Task Incapacidad(int folio, string espera)
    {
        await Abre("Incapacidad", 0, "RAVL900101AB1");
        Haz(() => dialogs.Find("textarea").Change("Incapacidad permanente"));
        Folio(folio, espera);
    }

    void Folio(int folio, string espera)
    {
        // Typing the folio triggers a lookup. The wait is for either the gclaves offered or an
        // error message.
        Haz(() => dialogs.Find("input.rz-spinner-input").Change(folio.ToString()));
        dialogs.WaitForAssertion(() => Assert.Contains(espera, dialogs.Markup));
    }

    /// <summary>
    /// Matches the list item's trimmed text exactly, so MTYPRO-1 does not pick up longer gclaves.
    /// </summary>
    void GClave(string gclave) => Haz(() => dialogs.FindAll("li").First(li => li.TextContent.Trim() == gclave).Click());

    [Fact]
    public async Task Incapacidad_SolicitaLaBajaYNombraLaVacante()
    {
        // Folio 1 offers MTYPRO-1 among its gclaves.
        await Incapacidad(1, "MTYPRO-1");
        GClave("MTYPRO-2");
        dialogs.WaitForAssertion(() => Assert.True(ConfirmarActivo));
        Haz(() => Boton("Confirmar").Click());

        cut.WaitForAssertion(() =>
        {
            Assert.Contains("SolicitudBaja", cut.Markup);
            // The baja request joins the reasons, folio and gclave into one description, as shown.
            Assert.Contains("Motivos: Incapacidad permanente,Folio: 1,GClave: MTYPRO-2", cut.Markup);
        });
        // MTYPRO-3 keeps employee 2001 but moves to status 10, and the change is recorded as made
        // by user 1.
        Assert.Equal((2001, 10), Puesto("MTYPRO-3"));
        Assert.Equal(1, Store.PuestosActivacion.Single(p => p.GclaveCompleta == "MTYPRO-3").IdUsuarioEstatusBy);
    }

    [Fact]
    public async Task Incapacidad_FolioPropioUOtraCategoria_SeRechazan()
    {
        // A different category on MTYPRO-2 makes it an invalid choice.
        Store.PuestosActivacion.Single(p => p.GclaveCompleta == "MTYPRO-2").Categoria = "VEN-01";
        await Incapacidad(1, "MTYPRO-1");
        GClave("MTYPRO-1");
        dialogs.WaitForAssertion(() => Assert.True(ConfirmarActivo));
        // Folio 2 is the person's own activation, so it is rejected and Confirmar is disabled.
        Folio(2, "Folio de activación incorrecto");
        dialogs.WaitForAssertion(() => Assert.False(ConfirmarActivo));

        // Returning to folio 1 drops the earlier gclave, so Confirmar stays disabled until one is
        // picked again.
        Folio(1, "MTYPRO-2");
        dialogs.WaitForAssertion(() => Assert.False(ConfirmarActivo));
        GClave("MTYPRO-2");
        dialogs.WaitForAssertion(() =>
        {
            Assert.Contains("Gclave Incorrecta", dialogs.Markup);
            Assert.False(ConfirmarActivo);
        });
        // Nothing was saved, so MTYPRO-3 still has status 5.
        Assert.Equal((2001, 5), Puesto("MTYPRO-3"));
    }

    [Fact]
    public async Task ConservarColaboradores_ColocaLosConservadosDaDeBajaAlRestoYCancela()
    {
        // The module mock records the page's saveExcelFile calls so the report name can be
        // checked.
        var excel = JSInterop.SetupModule("./scripts/DescargaExcel.js");
        await Abre("Conservar colaboradores", 0, "Jorge");
        // Selects employee 2001 in the picklist source and moves only the selected items to the
        // kept side.
        Haz(() => dialogs.Find("li[aria-label='2001']").Click());
        Haz(() => dialogs.Find("button[title='Move all selected source items to target collection']").Click());
        Haz(() => Boton("Siguiente").Click());
        Haz(() => dialogs.Find("input[placeholder^='Ingrese el Folio']").Change("1"));
        Haz(() => Boton("search").Click());
        dialogs.WaitForAssertion(() =>
        {
            Assert.Contains("MTYPRO-2", dialogs.Markup);
            // Confirmar stays disabled until each kept person has a vacancy.
            Assert.False(ConfirmarActivo);
        });
        // The first click opens the row's dropdown, and the second click after the pick confirms
        // the choice.
        Haz(() => Boton("how_to_reg").Click());
        dialogs.WaitForAssertion(() => dialogs.FindAll("li.rz-dropdown-item").Single(li => li.TextContent.Contains("2001 Luis")).Click());
        Haz(() => Boton("how_to_reg").Click());
        dialogs.WaitForAssertion(() => Assert.True(ConfirmarActivo));
        Haz(() => Boton("Confirmar").Click());

        cut.WaitForAssertion(() => Assert.DoesNotContain("Temporada alta", cut.Markup));
        // Employee 2001 moves to MTYPRO-1 and frees MTYPRO-3. Employee 2102 was not kept, so
        // MTYPRO-4 gets status 10 and a baja request. The activation is then cancelled and an
        // Excel report is saved.
        Assert.Equal(((2001, 5), (null, 1), (2102, 10)), (Puesto("MTYPRO-1"), Puesto("MTYPRO-3"), Puesto("MTYPRO-4")));
        Assert.Equal("Fin de proyecto", Store.SolicitudesBaja.Single(b => b.NumeroEmpleado == 2102).DescripcionSubMotivoTerminacion);
        Assert.Equal(ControlRH.Server.Store.ActivacionCancelada, Store.Activaciones.Single(a => a.IdActivacion == 2).IdCatEstatusActivacion);
        Assert.StartsWith("ReporteBajasMasivas_", (string)excel.Invocations["saveExcelFile"].Single().Arguments[0]);
    }

    /// <summary>Keeps the given people (all when none is named) and searches folio 1 as the target.</summary>
    async Task Conserva(params string[] noEmpleados)
    {
        await Abre("Conservar colaboradores", 0, "Jorge");
        foreach (var n in noEmpleados)
            Haz(() => dialogs.Find($"li[aria-label='{n}']").Click());
        // With no names given, all items are moved.
        Haz(() => dialogs.Find(noEmpleados.Length > 0 ? "button[title='Move all selected source items to target collection']" : "button[title='Move all items from source to target collection']").Click());
        Haz(() => Boton("Siguiente").Click());
        Haz(() => dialogs.Find("input[placeholder^='Ingrese el Folio']").Change("1"));
        Haz(() => Boton("search").Click());
        dialogs.WaitForAssertion(() => Assert.Contains("MTYPRO-2", dialogs.Markup));
    }

    /// <summary>
    /// Single fails if more than one table row mentions the gclave.
    /// </summary>
    IElement Fila(string gclave) => dialogs.FindAll("tr").Single(tr => tr.TextContent.Contains(gclave));

    void Accion(string gclave, string icono) => Haz(() => Fila(gclave).QuerySelectorAll("button").First(b => b.TextContent.Contains(icono)).Click());

    /// <summary>Opens the row for editing and picks a person in its dropdown.</summary>
    void Cubre(string gclave, string quien)
    {
        Accion(gclave, "how_to_reg");
        Haz(() => Fila(gclave).QuerySelectorAll("li.rz-dropdown-item").Single(li => li.TextContent.Contains(quien)).Click());
    }

    /// <summary>
    /// A row is confirmed when it no longer shows a dropdown and displays the employee number.
    /// </summary>
    void Muestra(string gclave, string noEmpleado) => dialogs.WaitForAssertion(() =>
    {
        Assert.Empty(Fila(gclave).QuerySelectorAll(".rz-dropdown"));
        Assert.Contains(noEmpleado, Fila(gclave).TextContent);
    });

    [Fact]
    public async Task ConservarColaboradores_CambiarAlColocado_DevuelveAlAnterior()
    {
        await Conserva();
        Cubre("MTYPRO-1", "2001 Luis");
        Accion("MTYPRO-1", "how_to_reg");
        Muestra("MTYPRO-1", "2001");

        Cubre("MTYPRO-1", "2102 Jorge");
        // Closing an edit discards the new pick and restores the previous person.
        Accion("MTYPRO-1", "close");
        Muestra("MTYPRO-1", "2001");
        dialogs.WaitForAssertion(() => Assert.DoesNotContain("2102", Fila("MTYPRO-1").TextContent));

        // Opening and confirming without a new pick keeps the current person.
        Accion("MTYPRO-1", "how_to_reg");
        dialogs.WaitForAssertion(() => Assert.NotEmpty(Fila("MTYPRO-1").QuerySelectorAll(".rz-dropdown")));
        Accion("MTYPRO-1", "how_to_reg");
        Muestra("MTYPRO-1", "2001");

        // Replacing 2001 with 2102 returns 2001 to the pool, so 2001 can then be placed on
        // MTYPRO-2.
        Cubre("MTYPRO-1", "2102 Jorge");
        Accion("MTYPRO-1", "how_to_reg");
        Muestra("MTYPRO-1", "2102");
        Cubre("MTYPRO-2", "2001 Luis");
        Accion("MTYPRO-2", "how_to_reg");
        dialogs.WaitForAssertion(() => Assert.True(ConfirmarActivo));
        Haz(() => Boton("Confirmar").Click());

        cut.WaitForAssertion(() => Assert.DoesNotContain("Temporada alta", cut.Markup));
        Assert.Equal(((2102, 5), (2001, 5)), (Puesto("MTYPRO-1"), Puesto("MTYPRO-2")));
    }

    [Theory]
    [InlineData("api/PuestoActivacion/saveAssign", "InternalServerError")]
    [InlineData("api/SolicitudBaja/RealizaBajaMasivas", "No se lograron realizar las bajas")]
    [InlineData("api/Activacion/cancelActivacion", "InternalServerError")]
    public async Task ConservarColaboradores_UnaFalla_AvisaYNoCancela(string ruta, string aviso)
    {
        JSInterop.SetupModule("./scripts/DescargaExcel.js");
        // Keeps only employee 2001, so a single placement enables Confirmar.
        await Conserva("2001");
        Cubre("MTYPRO-1", "2001 Luis");
        Accion("MTYPRO-1", "how_to_reg");
        dialogs.WaitForAssertion(() => Assert.True(ConfirmarActivo));
        // Set only now so that the search and load calls made earlier succeed.
        Fallas[ruta] = System.Net.HttpStatusCode.InternalServerError;
        Haz(() => Boton("Confirmar").Click());

        dialogs.WaitForAssertion(() =>
        {
            Assert.Contains(aviso, dialogs.Markup);
            // After a failure, Confirmar stays enabled and the activation is not cancelled.
            Assert.True(ConfirmarActivo);
        });
        Assert.NotEqual(ControlRH.Server.Store.ActivacionCancelada, Store.Activaciones.Single(a => a.IdActivacion == 2).IdCatEstatusActivacion);
    }

    [Fact]
    public async Task ConservarColaboradores_SinConservadosOSinVacantesSuficientes_NoAvanza()
    {
        // Occupying MTYPRO-2 leaves folio 1 with too few vacancies for all kept people.
        Store.PuestosActivacion.Single(p => p.GclaveCompleta == "MTYPRO-2").IdCatEstatusPuestoActivacion = 5;
        await Abre("Conservar colaboradores", 0, "Jorge");
        // With nobody kept, Siguiente shows an error and does not reach the folio step.
        Haz(() => Boton("Siguiente").Click());
        dialogs.WaitForAssertion(() =>
        {
            Assert.Contains("Debe seleccionar al menos un colaborador", dialogs.Markup);
            Assert.Empty(dialogs.FindAll("input[placeholder^='Ingrese el Folio']"));
        });

        Haz(() => dialogs.Find("button[title='Move all items from source to target collection']").Click());
        Haz(() => Boton("Siguiente").Click());
        Haz(() => dialogs.Find("input[placeholder^='Ingrese el Folio']").Change("1"));
        Haz(() => Boton("search").Click());
        dialogs.WaitForAssertion(() =>
        {
            Assert.Contains("no tiene suficientes vacantes", dialogs.Markup);
            // Without enough vacancies, no placement buttons are offered.
            Assert.DoesNotContain("how_to_reg", dialogs.Markup);
        });
    }
}
