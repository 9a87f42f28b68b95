/*
 * Builds the termination request form by hand with RenderTreeBuilder: an EditForm bound to
 * editContext contains a Radzen card holding a five-step RadzenSteps wizard covering the
 * requester, the employee, returned materials, debts and settlement, and vacancy coverage.
 * AgregarPaso lays out each step by wrapping that step's content method in a row, card and
 * fieldset, then adds either a "Siguiente" button wired to the step's validation method or, for
 * the last step, the submit footer. The content methods bind FormatoBajaDto and several component
 * fields through Value, ValueChanged and ValueExpression triples, so edits land in component state
 * and the next render shows them. Small helpers each open their own region so they can number
 * frames from zero, and the flags step1 and step2 decide which steps are enabled and whether the
 * submit button appears.
 */
using ControlRH.Client.Services;
using ControlRH.Client.Shared;
using ControlRH.Shared.Dto;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Radzen;
using Radzen.Blazor;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Threading.Tasks;

namespace ControlRH.Client.Pages.SolitudBaja
{
    public partial class FormularioBaja
    {
        /// <summary>
        /// Builds the component's markup entirely in code, so every frame needs a sequence number
        /// that stays the same between renders. Blazor's diff matches frames by these numbers, and
        /// literal constants keep the positions stable.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The form uses an explicit EditContext rather than a Model, so validation state lives
            // in editContext. OnValidSubmit runs only when a submit inside the form passes that
            // context's validation.
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "EditContext", editContext);
            builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmit));
            builder.AddAttribute(3, "NoEmpleado", "NoEmpleado");
            // ChildContent of EditForm is a RenderFragment<EditContext>, so the lambda takes the
            // context first and returns the fragment that writes into the inner builder; the
            // context argument itself is not used here.
            builder.AddAttribute(4, "ChildContent", (RenderFragment<EditContext>)(contexto => formulario =>
            {
                formulario.OpenComponent<RadzenCard>(5);
                formulario.AddAttribute(6, "Class", "rz-shadow-7 rz-border-radius-3 rz-p-12");
                formulario.AddAttribute(7, "Style", "max-width: 1000px;");
                // Everything inside the card is the step wizard; the card only supplies the
                // shadow, rounded border, padding and the 1000px width cap.
                formulario.AddAttribute(8, "ChildContent", (RenderFragment)(tarjeta =>
                {
                    tarjeta.OpenComponent<RadzenSteps>(9);
                    tarjeta.AddAttribute(10, "NextText", "Siguiente");
                    tarjeta.AddAttribute(11, "PreviousText", "Anterior");
                    // Whether the wizard shows its own next and previous buttons comes from
                    // IsStepComplete at render time, alongside the explicit "Siguiente" buttons
                    // that AgregarPaso puts inside each step.
                    tarjeta.AddAttribute(12, "ShowStepsButtons", IsStepComplete);
                    // OnChangeStep receives the index of the step the wizard moves to, from 0 for
                    // the requester through 4 for the vacancy.
                    tarjeta.AddAttribute(13, "Change", EventCallback.Factory.Create<int>(this, OnChangeStep));
                    tarjeta.AddAttribute(14, "Steps", (RenderFragment)(pasos =>
                    {
                        // Step 0 passes null for the disabled flag, so no Disabled attribute is
                        // written and the requester step is always reachable. Steps 1 to 4 become
                        // enabled only once the matching flag turns true.
                        AgregarPaso(pasos, 0, "Solicitante de la Baja", null, "rz-shadow-7 rz-border-radius-3 rz-p-12",
                            ContenidoSolicitante, () => { ValidaStepUno(); }, null);
                        // The employee step is disabled until step1 is true; the Siguiente button
                        // runs ValidaStepDos, which is expected to drive the later flags.
                        AgregarPaso(pasos, 1, "Personal para Baja", !step1, "rz-shadow-7 rz-border-radius-3 rz-p-12",
                            ContenidoPersonal, () => { ValidaStepDos(); }, null);
                        // Steps 2, 3 and 4 all pass !step2, so they unlock together once step2
                        // becomes true.
                        AgregarPaso(pasos, 2, "Entrega de Materiales", !step2, "rz-shadow-7 rz-border-radius-3 rz-p-12",
                            ContenidoMateriales, () => { ValidaStepTres(); }, null);
                        AgregarPaso(pasos, 3, "Adeudos y Finiquito", !step2, "rz-shadow-7 rz-border-radius-3 rz-p-10",
                            ContenidoAdeudos, () => { ValidaStepCuatro(); }, null);
                        // The last step passes no next action, so AgregarPaso renders only the
                        // fieldset without a Siguiente button, and it passes PieEnvio as the
                        // footer that holds the submit button.
                        AgregarPaso(pasos, 4, "Cobertura de Vacante", !step2, "rz-shadow-7 rz-border-radius-3 rz-p-12",
                            ContenidoVacante, null, PieEnvio);
                    }));
                    // Stores the rendered RadzenSteps instance in RadStep after each render so
                    // other component code can reach the wizard. The cast is valid because the
                    // captured component is the one opened at sequence 9.
                    tarjeta.AddComponentReferenceCapture(15, componente => RadStep = (RadzenSteps)componente);
                    tarjeta.CloseComponent();
                }));
                formulario.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders one RadzenStepsItem: a centered row containing a filled card whose body is the
        /// step content in a red-bordered fieldset, plus an optional Siguiente button and an
        /// optional footer after the row. The whole item sits in a region keyed by the caller's
        /// sequence, so the five steps can reuse the same inner numbers 0 to 7 without clashing.
        /// </summary>
        void AgregarPaso(RenderTreeBuilder builder, int sequence, string titulo, bool? deshabilitado, string claseTarjeta, RenderFragment contenido, Action alSiguiente, RenderFragment pie)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<RadzenStepsItem>(0);
            builder.AddAttribute(1, "Text", titulo);
            // A null flag leaves Disabled out altogether, which leaves the item at the component's
            // default state rather than forcing it to false.
            if (deshabilitado.HasValue)
            {
                builder.AddAttribute(2, "Disabled", deshabilitado.Value);
            }
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(paso =>
            {
                paso.OpenComponent<RadzenRow>(0);
                paso.AddAttribute(1, "Gap", "0");
                paso.AddAttribute(2, "JustifyContent", JustifyContent.Center);
                paso.AddAttribute(3, "ChildContent", (RenderFragment)(fila =>
                {
                    fila.OpenComponent<RadzenCard>(0);
                    fila.AddAttribute(1, "Variant", Variant.Filled);
                    fila.AddAttribute(2, "Class", claseTarjeta);
                    fila.AddAttribute(3, "ChildContent", (RenderFragment)(tarjeta =>
                    {
                        // Without a next action the content is placed straight into the card. The
                        // two branches use different sequence numbers (0 here, 1 for the stack),
                        // so switching between them is diffed as a replacement rather than as an
                        // edit of the same frame.
                        if (alSiguiente == null)
                        {
                            AgregarFieldset(tarjeta, 0, contenido);
                            return;
                        }
                        // The fieldset and the button are stacked vertically and centered, so the
                        // Siguiente button always sits under the step's content.
                        AgregarStack(tarjeta, 1, Orientation.Vertical, AlignItems.Center, null, "1rem", JustifyContent.SpaceAround, FlexWrap.Wrap, pila =>
                        {
                            AgregarFieldset(pila, 0, contenido);
                            pila.OpenComponent<RadzenButton>(1);
                            pila.AddAttribute(2, "Icon", "arrow_forward_ios");
                            pila.AddAttribute(3, "Style", "background: blueviolet");
                            pila.AddAttribute(4, "Size", ButtonSize.Medium);
                            pila.AddAttribute(5, "Text", "Siguiente");
                            pila.AddAttribute(6, "class", "rz-border-radius-10 rz-shadow-10");
                            // EventCallback.Factory wraps the plain Action so the click runs in
                            // this component's context and triggers a re-render afterwards. That
                            // re-render is how the changed step flags reach the Disabled
                            // attributes.
                            pila.AddAttribute(7, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, alSiguiente));
                            pila.CloseComponent();
                        });
                    }));
                    fila.CloseComponent();
                    // The line break follows the card inside the same row fragment, at sequence 4,
                    // which comes after the card's own frames.
                    fila.AddMarkupContent(4, "<br>");
                }));
                paso.CloseComponent();
                // The footer is written after the row in its own region numbered 4, so its frames
                // cannot collide with the row at sequence 0. Steps without a footer simply leave
                // the region out.
                if (pie != null)
                {
                    paso.OpenRegion(4);
                    pie(paso);
                    paso.CloseRegion();
                }
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Lays out the requester section as four fields in one column: unit, requester name,
        /// request date and requester position. Every input is read-only, so these values are shown
        /// from FormatoBajaDto rather than typed in.
        /// </summary>
        void ContenidoSolicitante(RenderTreeBuilder builder)
        {
            AgregarFila(builder, 0, "0", fila => AgregarColumna(fila, 0, columna =>
            {
                // Each field gets a check icon and a "* Campo requerido" warning whose visibility
                // is worked out by the two predicates at render time. For a null Unidad, for
                // example, the first predicate is false and the second true, so only the warning
                // shows.
                AgregarCampoSolicitante(columna, 0, "Unidad",
                    CajaTexto(null, "color: blueviolet; width: 300px", true, FormatoBajaDto.Unidad, valor => FormatoBajaDto.Unidad = valor, () => FormatoBajaDto.Unidad),
                    () => FormatoBajaDto.Unidad != null,
                    () => FormatoBajaDto.Unidad == null || FormatoBajaDto.Unidad == "");
                AgregarCampoSolicitante(columna, 1, "Nombre del Solicitante",
                    CajaTexto(null, "color: blueviolet; width: 300px", true, FormatoBajaDto.NombreSolicitante, valor => FormatoBajaDto.NombreSolicitante = valor, () => FormatoBajaDto.NombreSolicitante),
                    () => FormatoBajaDto.NombreSolicitante != null,
                    () => FormatoBajaDto.NombreSolicitante == null || FormatoBajaDto.NombreSolicitante == "");
                // FechaSolicitudBaja is a non-nullable DateTime, so DateTime.MinValue stands for
                // "no date" in both predicates.
                AgregarCampoSolicitante(columna, 2, "Fecha Solicitud Baja",
                    SelectorFecha("color: blueviolet; width: 300px", true, FormatoBajaDto.FechaSolicitudBaja, valor => FormatoBajaDto.FechaSolicitudBaja = valor, () => FormatoBajaDto.FechaSolicitudBaja),
                    () => FormatoBajaDto.FechaSolicitudBaja != DateTime.MinValue,
                    () => FormatoBajaDto.FechaSolicitudBaja == DateTime.MinValue);
                AgregarCampoSolicitante(columna, 3, "Puesto del Solicitante",
                    CajaTexto(null, "color: blueviolet; width: 300px", true, FormatoBajaDto.PuestoSolicitante, valor => FormatoBajaDto.PuestoSolicitante = valor, () => FormatoBajaDto.PuestoSolicitante),
                    () => FormatoBajaDto.PuestoSolicitante != null,
                    () => FormatoBajaDto.PuestoSolicitante == null || FormatoBajaDto.PuestoSolicitante == "");
            }));
            builder.AddMarkupContent(1, "<br>");
        }

        /// <summary>
        /// Lays out the employee section: a search card with a number box for noEmpleado and a
        /// Buscar button, then the read-only result fields and the cascading termination dropdowns.
        /// The searched number noEmpleado and the displayed numeroEmpleado are separate fields.
        /// </summary>
        void ContenidoPersonal(RenderTreeBuilder builder)
        {
            AgregarFila(builder, 0, "1rem", fila => AgregarColumna(fila, 0, columna =>
            {
                columna.OpenComponent<RadzenCard>(0);
                columna.AddAttribute(1, "Class", "rz-my-12 rz-mx-auto");
                columna.AddAttribute(2, "Style", "max-width: 285px");
                columna.AddAttribute(3, "ChildContent", (RenderFragment)(tarjeta =>
                {
                    AgregarCampo(tarjeta, 0, "Buscar Empleado", "width: 100%; color: rgb(136,136,136)", false, busqueda =>
                    {
                        // The search box binds noEmpleado as an int, so an empty box counts as 0.
                        // The warning "* Empleado requerido" shows while it is 0, and the check
                        // icon shows once it is not.
                        busqueda.OpenComponent<RadzenNumeric<int>>(0);
                        busqueda.AddAttribute(1, "ShowUpDown", false);
                        busqueda.AddAttribute(2, "Style", "color: blueviolet; width: 100%");
                        busqueda.AddAttribute(3, "Value", noEmpleado);
                        busqueda.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<int>(this, valor => noEmpleado = valor));
                        busqueda.AddAttribute(5, "ValueExpression", (Expression<Func<int>>)(() => noEmpleado));
                        busqueda.CloseComponent();
                    }, IconoValido(() => noEmpleado != 0), AvisoRequerido(() => noEmpleado == 0, "color: red", "* Empleado requerido"));
                    // The Buscar button is rendered only for a nonzero number, so a search cannot
                    // start with 0. Typing 1234, for example, makes the button appear on the next
                    // render.
                    if (noEmpleado != 0)
                    {
                        tarjeta.AddMarkupContent(1, "<br>");
                        AgregarStack(tarjeta, 2, Orientation.Horizontal, AlignItems.End, null, "1rem", JustifyContent.End, FlexWrap.Wrap, pila =>
                        {
                            pila.OpenComponent<RadzenButton>(0);
                            pila.AddAttribute(1, "class", "rz-border-radius-10 rz-shadow-10");
                            pila.AddAttribute(2, "Shade", Shade.Lighter);
                            pila.AddAttribute(3, "Text", "Buscar");
                            pila.AddAttribute(4, "ButtonStyle", ButtonStyle.Success);
                            // BtnBuscaEmpleado runs through an EventCallback, so the component
                            // re-renders when it finishes and shows whatever it loaded into the
                            // fields below.
                            pila.AddAttribute(5, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, BtnBuscaEmpleado));
                            pila.CloseComponent();
                        });
                    }
                }));
                columna.CloseComponent();

                // This field has no visibility predicate, so it is always shown. It is read-only
                // and displays numeroEmpleado; the ValueChanged binding stays in place but the
                // user cannot edit the value.
                AgregarCampoPersonal(columna, 1, null, "Número de Empleado", numero =>
                {
                    numero.OpenComponent<RadzenNumeric<int>>(0);
                    numero.AddAttribute(1, "ShowUpDown", false);
                    numero.AddAttribute(2, "Style", "color: blueviolet; width: 350px'");
                    numero.AddAttribute(3, "ReadOnly", true);
                    numero.AddAttribute(4, "Value", numeroEmpleado);
                    numero.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<int>(this, valor => numeroEmpleado = valor));
                    numero.AddAttribute(6, "ValueExpression", (Expression<Func<int>>)(() => numeroEmpleado));
                    numero.CloseComponent();
                }, () => numeroEmpleado != 0, () => numeroEmpleado == 0, "color: red");

                // Name and position are read-only, so they can only be filled in from code. The
                // named text boxes let them be told apart inside the form.
                AgregarCampoPersonal(columna, 2, null, "Nombre del Personal de Baja",
                    CajaTexto("NombrePersonalBaja", "color: blueviolet; width: 350px", true, FormatoBajaDto.NombrePersonalBaja, valor => FormatoBajaDto.NombrePersonalBaja = valor, () => FormatoBajaDto.NombrePersonalBaja),
                    () => FormatoBajaDto.NombrePersonalBaja != null,
                    () => FormatoBajaDto.NombrePersonalBaja == "" || FormatoBajaDto.NombrePersonalBaja == null,
                    "color: rgb(255,0,0)");

                // Fecha de Baja Real is the only editable date on this step, with MinValue again
                // standing for "not chosen".
                AgregarCampoPersonal(columna, 3, null, "Fecha de Baja Real",
                    SelectorFecha("color: blueviolet; width: 350px", false, FormatoBajaDto.FechaBajaReal, valor => FormatoBajaDto.FechaBajaReal = valor, () => FormatoBajaDto.FechaBajaReal),
                    () => FormatoBajaDto.FechaBajaReal != DateTime.MinValue,
                    () => FormatoBajaDto.FechaBajaReal == DateTime.MinValue,
                    "color: rgb(255,0,0)");

                AgregarCampoPersonal(columna, 4, null, "Puesto de Baja",
                    CajaTexto("PuestoBaja", "color: blueviolet; width: 350px", true, FormatoBajaDto.PuestoBaja, valor => FormatoBajaDto.PuestoBaja = valor, () => FormatoBajaDto.PuestoBaja),
                    () => FormatoBajaDto.PuestoBaja != null,
                    () => FormatoBajaDto.PuestoBaja == "" || FormatoBajaDto.PuestoBaja == null,
                    "color: rgb(255,0,0)");

                // The three dropdowns form a cascade: the type is always shown, the reason appears
                // only once a type with a nonzero id is selected, and the sub-reason only once a
                // reason with a nonzero id is selected. Each Change handler receives the selected
                // item as an object.
                AgregarCampoPersonal(columna, 5, null, "Tipo de Terminación",
                    ListaDesplegable<CatTipoTerminacionDto>(catTipoTerminacionDtoLista, "color: blueviolet",
                        EventCallback.Factory.Create<object>(this, ObtieneValorTipoTerminacion),
                        catTipoTerminacionDto, valor => catTipoTerminacionDto = valor, () => catTipoTerminacionDto,
                        lista => TerminacionDrpDwn = lista),
                    () => catTipoTerminacionDto.IdCatTipoTerminacion != 0,
                    () => catTipoTerminacionDto.IdCatTipoTerminacion == 0,
                    "color: red");

                // Until catTipoTerminacionDto has a nonzero id, the surrounding stack is still
                // written but stays empty. The predicates read catTipoTerminacionDto's id, so that
                // value must not be null when the page renders.
                AgregarCampoPersonal(columna, 6, () => catTipoTerminacionDto.IdCatTipoTerminacion != 0, "Motivo de la Baja",
                    ListaDesplegable<CatTerminacionMotivoDto>(catTerminacionMotivoDtoLista, "color: blueviolet; width: 350px",
                        EventCallback.Factory.Create<object>(this, ObtieneValorTerminacionMotivo),
                        catTerminacionMotivoDto, valor => catTerminacionMotivoDto = valor, () => catTerminacionMotivoDto,
                        lista => TerminacionMotivoDrpDwn = lista),
                    () => catTerminacionMotivoDto.IdCatTerminacionMotivo != 0,
                    () => catTerminacionMotivoDto.IdCatTerminacionMotivo == 0,
                    "color: red");

                // Shown only once the reason's id is nonzero; its Change handler is
                // GuardarValorTerminacionSubMotivo rather than an ObtieneValor handler.
                AgregarCampoPersonal(columna, 7, () => catTerminacionMotivoDto.IdCatTerminacionMotivo != 0, "Submotivo de la Baja",
                    ListaDesplegable<CatTerminacionSubMotivoDto>(catTerminacionSubMotivoDtoLista, "color: blueviolet; width: 350px",
                        EventCallback.Factory.Create<object>(this, GuardarValorTerminacionSubMotivo),
                        catTerminacionSubMotivoDto, valor => catTerminacionSubMotivoDto = valor, () => catTerminacionSubMotivoDto,
                        lista => TerminacionSubMotivoDrpDwn = lista),
                    () => catTerminacionSubMotivoDto.IdCatTerminacionSubMotivo != 0,
                    () => catTerminacionSubMotivoDto.IdCatTerminacionSubMotivo == 0,
                    "color: red");

                // The justification is editable and bound to the component field justificacionBaja
                // rather than to FormatoBajaDto, so it has to be copied into the DTO elsewhere
                // before it is sent.
                AgregarCampoPersonal(columna, 8, null, "Justificación de la Baja",
                    CajaTexto("JustificaciónBaja", "color: blueviolet; width: 350px", false, justificacionBaja, valor => justificacionBaja = valor, () => justificacionBaja),
                    () => justificacionBaja != null,
                    () => justificacionBaja == null || justificacionBaja == "",
                    "color: red");
            }));
        }

        /// <summary>
        /// Lays out four yes/no delivery questions in two columns, two per column, each with a
        /// detail text area that appears when the answer is yes.
        /// </summary>
        void ContenidoMateriales(RenderTreeBuilder builder)
        {
            AgregarFila(builder, 0, "0", fila =>
            {
                AgregarColumna(fila, 0, columna =>
                {
                    // The switch and the detail text share one AgregarEntrega call, so turning
                    // EntregoUniformes off also empties EspecificarEU during the next render.
                    AgregarEntrega(columna, 0, "Entregó Uniformes",
                        FormatoBajaDto.EntregoUniformes, valor => FormatoBajaDto.EntregoUniformes = valor, () => FormatoBajaDto.EntregoUniformes,
                        "Especificar", FormatoBajaDto.EspecificarEU, valor => FormatoBajaDto.EspecificarEU = valor, () => FormatoBajaDto.EspecificarEU, "color: red");
                    AgregarEntrega(columna, 1, "Entregó Herramientas de Trabajo",
                        FormatoBajaDto.EntregoHerramientasTrabajo, valor => FormatoBajaDto.EntregoHerramientasTrabajo = valor, () => FormatoBajaDto.EntregoHerramientasTrabajo,
                        "Especificar", FormatoBajaDto.EspecificarEHT, valor => FormatoBajaDto.EspecificarEHT = valor, () => FormatoBajaDto.EspecificarEHT, "color: red");
                });
                AgregarColumna(fila, 1, columna =>
                {
                    AgregarEntrega(columna, 0, "Entregó Material Promocional",
                        FormatoBajaDto.EntregoMaterialPromocional, valor => FormatoBajaDto.EntregoMaterialPromocional = valor, () => FormatoBajaDto.EntregoMaterialPromocional,
                        "Especificar", FormatoBajaDto.EspecificarEMP, valor => FormatoBajaDto.EspecificarEMP = valor, () => FormatoBajaDto.EspecificarEMP, "color: red");
                    AgregarEntrega(columna, 1, "Entregó Artículos Promocionales",
                        FormatoBajaDto.EntregoArticulosPromocionales, valor => FormatoBajaDto.EntregoArticulosPromocionales = valor, () => FormatoBajaDto.EntregoArticulosPromocionales,
                        "Especificar", FormatoBajaDto.EspecificarEAP, valor => FormatoBajaDto.EspecificarEAP = valor, () => FormatoBajaDto.EspecificarEAP, "color: red");
                });
            });
            builder.AddMarkupContent(1, "<br>");
        }

        /// <summary>
        /// Lays out the debts section in three rows: a fieldset with the two debt questions and the
        /// folio number, a row with the debt type switches, and the settlement release switch with
        /// its observations area.
        /// </summary>
        void ContenidoAdeudos(RenderTreeBuilder builder)
        {
            AgregarFila(builder, 0, "0", fila => AgregarColumna(fila, 0, columna =>
            {
                columna.AddMarkupContent(0, "<br>");
                columna.OpenComponent<RadzenFieldset>(1);
                // The fieldset holds a horizontal stack that wraps, so on narrow screens the two
                // questions and the folio field drop onto new lines instead of overflowing.
                columna.AddAttribute(2, "ChildContent", (RenderFragment)(grupo =>
                    AgregarStack(grupo, 0, Orientation.Horizontal, AlignItems.Center, null, "1rem", JustifyContent.SpaceAround, FlexWrap.Wrap, pila =>
                    {
                        AgregarPregunta(pila, 0, "rz-p-sm-3", "Adeudos ante la Empresa",
                            FormatoBajaDto.AdeudosAnteEmpresa, valor => FormatoBajaDto.AdeudosAnteEmpresa = valor, () => FormatoBajaDto.AdeudosAnteEmpresa);
                        AgregarPregunta(pila, 1, "rz-p-sm-3", "Se debe Incentivo",
                            FormatoBajaDto.DebeIncentivo, valor => FormatoBajaDto.DebeIncentivo = valor, () => FormatoBajaDto.DebeIncentivo);
                        AgregarStack(pila, 2, null, AlignItems.Center, "rz-p-sm-3", null, null, null, externo =>
                            AgregarStack(externo, 0, Orientation.Vertical, AlignItems.Center, null, "0.5rem", null, null, interno =>
                                AgregarCampo(interno, 0, "Número de Folio", null, true, folio =>
                                {
                                    // The folio is a nullable int limited to 1 through 999 and
                                    // shown without up/down arrows. Min and Max are passed as
                                    // decimal? because those are the parameter types the numeric
                                    // component takes.
                                    folio.OpenComponent<RadzenNumeric<int?>>(0);
                                    folio.AddAttribute(1, "Name", "FOLIO");
                                    folio.AddAttribute(2, "ShowUpDown", false);
                                    folio.AddAttribute(3, "Min", (decimal?)1);
                                    folio.AddAttribute(4, "Max", (decimal?)999);
                                    folio.AddAttribute(5, "Style", "color:blueviolet; ");
                                    folio.AddAttribute(6, "Value", FormatoBajaDto.NumeroFolio);
                                    folio.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<int?>(this, valor => FormatoBajaDto.NumeroFolio = valor));
                                    folio.AddAttribute(8, "ValueExpression", (Expression<Func<int?>>)(() => FormatoBajaDto.NumeroFolio));
                                    folio.CloseComponent();
                                    // The hint text is added right after the numeric component
                                    // inside the same ChildContent, so it shows directly below the
                                    // input.
                                    folio.AddMarkupContent(9, "<small style=\"color:blueviolet; display: block\">Folio a 3 dígitos</small>");
                                }, IconoValido(() => FormatoBajaDto.NumeroFolio.HasValue), null)));
                    })));
                columna.CloseComponent();
            }));

            // The row, column, stack and field each open their own region, so repeating sequence 0
            // down the nesting stays valid.
            AgregarFila(builder, 1, "0", fila => AgregarColumna(fila, 0, columna =>
                AgregarStack(columna, 0, Orientation.Horizontal, AlignItems.Center, null, "1rem", JustifyContent.SpaceAround, FlexWrap.Wrap, pila =>
                    AgregarStack(pila, 0, null, AlignItems.Center, "rz-p-sm-2", null, null, null, celda =>
                        AgregarCampo(celda, 0, "Tipo de Adeudo", null, false, tipo =>
                        {
                            // Fondo Fijo and Remesa sit inside one form field labelled "Tipo de
                            // Adeudo" and are two independent switches, so both can be on at once.
                            AgregarPregunta(tipo, 0, "rz-p-sm-6", "Fondo Fijo",
                                FormatoBajaDto.FondoFijo, valor => FormatoBajaDto.FondoFijo = valor, () => FormatoBajaDto.FondoFijo);
                            AgregarPregunta(tipo, 1, "rz-p-sm-6", "Remesa",
                                FormatoBajaDto.Remesa, valor => FormatoBajaDto.Remesa = valor, () => FormatoBajaDto.Remesa);
                        }, null, null)))));

            // Reuses the delivery layout, so Observaciones is only editable while
            // SeLiberaFiniquito is on and is emptied while it is off.
            AgregarEntrega(builder, 2, "Se Libera Finiquito",
                FormatoBajaDto.SeLiberaFiniquito, valor => FormatoBajaDto.SeLiberaFiniquito = valor, () => FormatoBajaDto.SeLiberaFiniquito,
                "Observaciones", FormatoBajaDto.Observaciones, valor => FormatoBajaDto.Observaciones = valor, () => FormatoBajaDto.Observaciones, "color: Red");
            builder.AddMarkupContent(3, "<br>");
        }

        /// <summary>
        /// Lays out the last step: a read-only GClave text box with validity icon and warning, and
        /// a vacancy-coverage switch with its Sí/No answer.
        /// </summary>
        void ContenidoVacante(RenderTreeBuilder builder)
        {
            AgregarFila(builder, 0, "0", fila => AgregarColumna(fila, 0, columna =>
            {
                AgregarStack(columna, 0, null, AlignItems.Center, "rz-p-sm-2", null, null, null, pila =>
                    AgregarCampo(pila, 0, "GClave", null, true,
                        CajaTexto(null, "color: blueviolet; width: 250px", true, FormatoBajaDto.GClave, valor => FormatoBajaDto.GClave = valor, () => FormatoBajaDto.GClave),
                        IconoValido(() => FormatoBajaDto.GClave != null && FormatoBajaDto.GClave != ""),
                        AvisoRequerido(() => FormatoBajaDto.GClave == null || FormatoBajaDto.GClave == "", "color: red")));
                AgregarStack(columna, 1, Orientation.Vertical, AlignItems.Center, "rz-p-sm-3", "1rem", JustifyContent.SpaceAround, FlexWrap.Wrap, pila =>
                {
                    AgregarEtiqueta(pila, 0, "Se Cubre la Vacante", null);
                    AgregarInterruptor(pila, 1, FormatoBajaDto.SeCubreVacante, valor => FormatoBajaDto.SeCubreVacante = valor, () => FormatoBajaDto.SeCubreVacante);
                    AgregarRespuesta(pila, 2, FormatoBajaDto.SeCubreVacante, "color: red");
                });
            }));
        }

        /// <summary>
        /// Renders the submit button only when both step1 and step2 are true; otherwise the last
        /// step has no way to send.
        /// </summary>
        void PieEnvio(RenderTreeBuilder builder)
        {
            if (step1 && step2)
            {
                AgregarStack(builder, 0, Orientation.Horizontal, AlignItems.Center, "rz-p-sm-3", "1rem", JustifyContent.SpaceAround, FlexWrap.Wrap, pila =>
                {
                    AgregarStack(pila, 0, Orientation.Horizontal, AlignItems.Center, null, "1rem", null, FlexWrap.Wrap, botones =>
                    {
                        botones.OpenComponent<RadzenButton>(0);
                        botones.AddAttribute(1, "class", "rz-border-radius-10 rz-shadow-10");
                        // The button's type is "submit", so clicking it submits the enclosing
                        // EditForm, which runs validation and then OnValidSubmit instead of a
                        // click handler.
                        botones.AddAttribute(2, "type", "submit");
                        botones.AddAttribute(3, "Text", "Enviar Baja");
                        botones.AddAttribute(4, "Shade", Shade.Lighter);
                        botones.AddAttribute(5, "ButtonStyle", ButtonStyle.Success);
                        botones.CloseComponent();
                    });
                    pila.AddMarkupContent(1, "<br>");
                });
            }
        }

        /// <summary>
        /// Wraps a requester field in two stacks, an outer padded one and an inner horizontal one,
        /// and always passes the red "* Campo requerido" warning, giving all four requester fields
        /// one shared layout.
        /// </summary>
        void AgregarCampoSolicitante(RenderTreeBuilder builder, int sequence, string texto, RenderFragment contenido, Func<bool> valido, Func<bool> faltante)
        {
            AgregarStack(builder, sequence, null, AlignItems.Center, "rz-p-sm-3", null, null, null, externo =>
                AgregarStack(externo, 0, Orientation.Horizontal, AlignItems.Center, null, "1rem", JustifyContent.SpaceAround, FlexWrap.Wrap, interno =>
                    AgregarCampo(interno, 0, texto, null, true, contenido, IconoValido(valido), AvisoRequerido(faltante, "color: red"))));
        }

        /// <summary>
        /// Unlike the requester wrapper, this one takes an optional visibility predicate and a
        /// caller-chosen warning style. A null predicate means always visible, and a false result
        /// leaves the stack empty.
        /// </summary>
        void AgregarCampoPersonal(RenderTreeBuilder builder, int sequence, Func<bool> mostrar, string texto, RenderFragment contenido, Func<bool> valido, Func<bool> faltante, string estiloAviso)
        {
            AgregarStack(builder, sequence, Orientation.Horizontal, AlignItems.Center, null, "1rem", JustifyContent.SpaceAround, FlexWrap.Wrap, pila =>
            {
                if (mostrar == null || mostrar())
                {
                    AgregarCampo(pila, 0, texto, "width: 350px; color: rgb(136,136,136)", false, contenido, IconoValido(valido), AvisoRequerido(faltante, estiloAviso));
                }
            });
        }

        /// <summary>
        /// Renders a labelled switch. When it is on, "Sí" is shown with a text area for details;
        /// when it is off, "No" is shown in estiloNo.
        /// </summary>
        void AgregarEntrega(RenderTreeBuilder builder, int sequence, string etiqueta, bool valor, Action<bool> asignar, Expression<Func<bool>> expresion,
            string tituloDetalle, string detalle, Action<string> asignarDetalle, Expression<Func<string>> expresionDetalle, string estiloNo)
        {
            AgregarStack(builder, sequence, null, AlignItems.Center, "rz-p-sm-3", null, null, null, externo =>
                AgregarStack(externo, 0, Orientation.Vertical, AlignItems.Center, null, "0.5rem", null, null, interno =>
                {
                    AgregarEtiqueta(interno, 0, etiqueta, null);
                    AgregarInterruptor(interno, 1, valor, asignar, expresion);
                    // The two branches use different sequence numbers (2 and 3 versus 4), so
                    // flipping the switch removes one set of frames and adds the other rather than
                    // re-using them.
                    if (valor)
                    {
                        AgregarEtiqueta(interno, 2, "Sí", "color: blueviolet");
                        AgregarCampo(interno, 3, tituloDetalle, null, false, AreaTexto(detalle, asignarDetalle, expresionDetalle), null, null);
                        return;
                    }
                    AgregarEtiqueta(interno, 4, "No", estiloNo);
                    // This runs during rendering: every render while the switch is off sets the
                    // detail field to an empty string. Text entered while the switch was on is
                    // therefore lost as soon as it is turned off.
                    asignarDetalle("");
                }));
        }

        /// <summary>
        /// A labelled switch with a Sí/No label and nothing else. The layout matches
        /// AgregarEntrega, while the padding class comes from the caller.
        /// </summary>
        void AgregarPregunta(RenderTreeBuilder builder, int sequence, string clase, string etiqueta, bool valor, Action<bool> asignar, Expression<Func<bool>> expresion)
        {
            AgregarStack(builder, sequence, null, AlignItems.Center, clase, null, null, null, externo =>
                AgregarStack(externo, 0, Orientation.Vertical, AlignItems.Center, null, "0.5rem", null, null, interno =>
                {
                    AgregarEtiqueta(interno, 0, etiqueta, null);
                    AgregarInterruptor(interno, 1, valor, asignar, expresion);
                    AgregarRespuesta(interno, 2, valor, "color: red");
                }));
        }

        /// <summary>
        /// Each branch writes its label at its own sequence (0 for Sí, 1 for No), so switching
        /// answers replaces the label instead of patching its text and style.
        /// </summary>
        void AgregarRespuesta(RenderTreeBuilder builder, int sequence, bool valor, string estiloNo)
        {
            builder.OpenRegion(sequence);
            if (valor)
            {
                AgregarEtiqueta(builder, 0, "Sí", "color: blueviolet");
            }
            else
            {
                AgregarEtiqueta(builder, 1, "No", estiloNo);
            }
            builder.CloseRegion();
        }

        void AgregarEtiqueta(RenderTreeBuilder builder, int sequence, string texto, string estilo)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<RadzenLabel>(0);
            builder.AddAttribute(1, "Text", texto);
            // A null style leaves the Style attribute off, so the label keeps the component's
            // default look.
            if (estilo != null)
            {
                builder.AddAttribute(2, "Style", estilo);
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The switch writes back through asignar; wrapping it in an EventCallback makes this
        /// component re-render so labels that depend on the value refresh.
        /// </summary>
        void AgregarInterruptor(RenderTreeBuilder builder, int sequence, bool valor, Action<bool> asignar, Expression<Func<bool>> expresion)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<RadzenSwitch>(0);
            builder.AddAttribute(1, "Value", valor);
            builder.AddAttribute(2, "ValueChanged", EventCallback.Factory.Create<bool>(this, asignar));
            builder.AddAttribute(3, "ValueExpression", expresion);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Wraps content in an outlined RadzenFormField with optional style, Start, End and Helper
        /// slots. Optional attributes keep fixed sequence numbers 2, 4, 6 and 7 whether or not they
        /// are written, so diffs stay correct when they come and go.
        /// </summary>
        void AgregarCampo(RenderTreeBuilder builder, int sequence, string texto, string estilo, bool conInicio, RenderFragment contenido, RenderFragment fin, RenderFragment ayuda)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<RadzenFormField>(0);
            builder.AddAttribute(1, "Text", texto);
            if (estilo != null)
            {
                builder.AddAttribute(2, "Style", estilo);
            }
            builder.AddAttribute(3, "Variant", Variant.Outlined);
            if (conInicio)
            {
                // When conInicio is true, Start receives an empty fragment, which fills the Start
                // slot with nothing.
                builder.AddAttribute(4, "Start", (RenderFragment)(inicio => { }));
            }
            builder.AddAttribute(5, "ChildContent", contenido);
            if (fin != null)
            {
                builder.AddAttribute(6, "End", fin);
            }
            if (ayuda != null)
            {
                builder.AddAttribute(7, "Helper", ayuda);
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Opens a RadzenStack and sets only the layout attributes whose arguments are non-null.
        /// AlignItems is always written because it is not nullable. Passing null for orientation,
        /// for example, leaves the stack at Radzen's default direction.
        /// </summary>
        void AgregarStack(RenderTreeBuilder builder, int sequence, Orientation? orientacion, AlignItems alineacion, string clase, string espacio, JustifyContent? justificacion, FlexWrap? ajuste, RenderFragment contenido)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<RadzenStack>(0);
            if (orientacion.HasValue)
            {
                builder.AddAttribute(1, "Orientation", orientacion.Value);
            }
            builder.AddAttribute(2, "AlignItems", alineacion);
            if (clase != null)
            {
                builder.AddAttribute(3, "Class", clase);
            }
            if (espacio != null)
            {
                builder.AddAttribute(4, "Gap", espacio);
            }
            if (justificacion.HasValue)
            {
                builder.AddAttribute(5, "JustifyContent", justificacion.Value);
            }
            if (ajuste.HasValue)
            {
                builder.AddAttribute(6, "Wrap", ajuste.Value);
            }
            builder.AddAttribute(7, "ChildContent", contenido);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Rows always use Normal justification and alignment; only the gap varies. Callers pass
        /// "0" or "1rem".
        /// </summary>
        void AgregarFila(RenderTreeBuilder builder, int sequence, string espacio, RenderFragment contenido)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<RadzenRow>(0);
            builder.AddAttribute(1, "JustifyContent", JustifyContent.Normal);
            builder.AddAttribute(2, "AlignItems", AlignItems.Normal);
            builder.AddAttribute(3, "Gap", espacio);
            builder.AddAttribute(4, "ChildContent", contenido);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        void AgregarColumna(RenderTreeBuilder builder, int sequence, RenderFragment contenido)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<RadzenColumn>(0);
            builder.AddAttribute(1, "ChildContent", contenido);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Every step body goes through this fieldset, which is where the red border around each
        /// step's content comes from.
        /// </summary>
        void AgregarFieldset(RenderTreeBuilder builder, int sequence, RenderFragment contenido)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<RadzenFieldset>(0);
            builder.AddAttribute(1, "Style", "border-color: red;");
            builder.AddAttribute(2, "ChildContent", contenido);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The predicate is evaluated when the fragment runs, not when it is created, so the icon
        /// follows the current field values on every render.
        /// </summary>
        RenderFragment IconoValido(Func<bool> visible) => builder =>
        {
            builder.OpenComponent<RadzenIcon>(0);
            builder.AddAttribute(1, "Visible", visible());
            builder.AddAttribute(2, "Icon", "check_circle");
            builder.AddAttribute(3, "IconStyle", IconStyle.Success);
            builder.CloseComponent();
        };

        /// <summary>
        /// Like the icon, visibility is computed at render time; the text defaults to "* Campo
        /// requerido" unless a caller passes its own, as the employee search does.
        /// </summary>
        RenderFragment AvisoRequerido(Func<bool> visible, string estilo, string texto = "* Campo requerido") => builder =>
        {
            builder.OpenComponent<RadzenText>(0);
            builder.AddAttribute(1, "Visible", visible());
            builder.AddAttribute(2, "Style", estilo);
            builder.AddAttribute(3, "TextStyle", TextStyle.Caption);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(aviso => aviso.AddContent(0, texto)));
            builder.CloseComponent();
        };

        /// <summary>
        /// A null name leaves the Name attribute off, and soloLectura false leaves ReadOnly off, so
        /// such boxes are editable with the component defaults.
        /// </summary>
        RenderFragment CajaTexto(string nombre, string estilo, bool soloLectura, string valor, Action<string> asignar, Expression<Func<string>> expresion) => builder =>
        {
            builder.OpenComponent<RadzenTextBox>(0);
            if (nombre != null)
            {
                builder.AddAttribute(1, "Name", nombre);
            }
            builder.AddAttribute(2, "Style", estilo);
            if (soloLectura)
            {
                builder.AddAttribute(3, "ReadOnly", true);
            }
            builder.AddAttribute(4, "Value", valor);
            builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<string>(this, asignar));
            builder.AddAttribute(6, "ValueExpression", expresion);
            builder.CloseComponent();
        };

        /// <summary>
        /// Binds a non-nullable DateTime shown as year-month-day; callers use DateTime.MinValue to
        /// mean no date has been chosen.
        /// </summary>
        RenderFragment SelectorFecha(string estilo, bool soloLectura, DateTime valor, Action<DateTime> asignar, Expression<Func<DateTime>> expresion) => builder =>
        {
            builder.OpenComponent<RadzenDatePicker<DateTime>>(0);
            builder.AddAttribute(1, "DateFormat", "yyyy-MM-dd");
            builder.AddAttribute(2, "Style", estilo);
            if (soloLectura)
            {
                builder.AddAttribute(3, "ReadOnly", true);
            }
            builder.AddAttribute(4, "Value", valor);
            builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, asignar));
            builder.AddAttribute(6, "ValueExpression", expresion);
            builder.CloseComponent();
        };

        /// <summary>
        /// The text area sits inside its own card with resizing turned off; its value binds through
        /// the same Value, ValueChanged and ValueExpression triple as the other inputs.
        /// </summary>
        RenderFragment AreaTexto(string valor, Action<string> asignar, Expression<Func<string>> expresion) => builder =>
        {
            builder.OpenComponent<RadzenCard>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(tarjeta =>
            {
                tarjeta.OpenComponent<RadzenTextArea>(0);
                tarjeta.AddAttribute(1, "Style", "color:blueviolet; resize: none;");
                tarjeta.AddAttribute(2, "Value", valor);
                tarjeta.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<string>(this, asignar));
                tarjeta.AddAttribute(4, "ValueExpression", expresion);
                tarjeta.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Generic dropdown over a non-generic data list that shows each item's Descripcion
        /// property, so every TItem used here needs a property with that name. The selected item
        /// binds through ValueChanged, Change reports it as an object, and the component reference
        /// is passed to the caller after each render.
        /// </summary>
        RenderFragment ListaDesplegable<TItem>(IEnumerable datos, string estilo, EventCallback<object> alCambiar, TItem valor, Action<TItem> asignar, Expression<Func<TItem>> expresion, Action<RadzenDropDown<TItem>> referencia) => builder =>
        {
            builder.OpenComponent<RadzenDropDown<TItem>>(0);
            builder.AddAttribute(1, "Data", datos);
            builder.AddAttribute(2, "TextProperty", "Descripcion");
            builder.AddAttribute(3, "Style", estilo);
            builder.AddAttribute(4, "Change", alCambiar);
            builder.AddAttribute(5, "Value", valor);
            builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<TItem>(this, asignar));
            builder.AddAttribute(7, "ValueExpression", expresion);
            // The cast to RadzenDropDown<TItem> holds because the component opened at sequence 0
            // is of exactly that type.
            builder.AddComponentReferenceCapture(8, componente => referencia((RadzenDropDown<TItem>)componente));
            builder.CloseComponent();
        };
    }
}
