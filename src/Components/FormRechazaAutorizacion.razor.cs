/*
 * Shows a dialog form that collects the reason for rejecting an authorization and sends the
 * rejection through the authorization service. OnInitializedAsync copies identifiers from the
 * parameter DTO into a separate AutorizaAdminDto and decides once which stage is rejecting. When
 * AutorizaNomina has no value, the rejection is the nómina stage; otherwise it is DG, and the
 * earlier nómina decision is carried into the new object. The render tree binds a required text
 * area to that stage's remark. Submit stamps the rejection on that stage and closes with the
 * service result, while Close clears the remarks and returns false.
 */
using System.Linq.Expressions;
using ControlRH.Client.Services;
using ControlRH.Shared.Dto;
using ControlRH.Shared.Dto.Autorizaciones;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Radzen;
using Radzen.Blazor;

namespace ControlRH.Client.Components
{
    [Route("/FormRechazaAutorizacion")]
    public class FormRechazaAutorizacion : ComponentBase
    {
        [Inject]
        private DialogService dialogService { get; set; } = null!;
        [Inject]
        private IServiceAutorizacion serviceAutorizacion { get; set; } = null!;
        [Parameter]
        public DatosActivacionAdminDto? datosAutorizaAdminDto { get; set; }
        /// <summary>
        /// The object sent to Rechaza and bound as the form's Data, so the text area edits it
        /// directly.
        /// </summary>
        AutorizaAdminDto autorizaAdminRechazo = new AutorizaAdminDto();
        /// <summary>
        /// Set once in OnInitializedAsync and read by Submit and the render tree, so both always
        /// work on the same stage.
        /// </summary>
        bool IsNomina;
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // A nómina decision that is still missing means the nómina reviewer is rejecting now.
            // For example, AutorizaNomina null gives true, and AutorizaNomina false or true gives
            // false, meaning DG.
            IsNomina = !datosAutorizaAdminDto.AutorizaNomina.HasValue;

            // These keys are copied for both stages so the service can identify the authorization
            // and its approver records whichever stage rejects.
            autorizaAdminRechazo.IdAutorizacion = datosAutorizaAdminDto.IdAutorizacion;
            autorizaAdminRechazo.IdPuestoActivacion = datosAutorizaAdminDto.idPuestoactivacion;
            autorizaAdminRechazo.IdCatAutorizaNomina = datosAutorizaAdminDto.IdCatAutorizaNomina;
            autorizaAdminRechazo.IdCatAutorizaDG = datosAutorizaAdminDto.IdCatAutorizaDG;
            // On a DG rejection the earlier nómina date, decision and remark are copied over, so
            // the object sent to Rechaza still carries the first stage's outcome next to the DG
            // rejection.
            if (!IsNomina)
            {
                autorizaAdminRechazo.FechaNomina = datosAutorizaAdminDto.FechaNomina;
                autorizaAdminRechazo.AutorizaNomina = datosAutorizaAdminDto.AutorizaNomina;
                autorizaAdminRechazo.ObservacionNomina = datosAutorizaAdminDto.ObservacionNomina;
            }

        }
        async void OnCancelar()
        {
            // Both remarks are cleared before closing with false, so nothing typed in the dialog
            // stays on the object and the caller keeps the row.
            autorizaAdminRechazo.ObservacionDG = autorizaAdminRechazo.ObservacionNomina = "";
            dialogService.Close(false);
        }
        async void Submit(AutorizaAdminDto arg)
        {
            if (arg is null)
            {
                dialogService.Close(true);
            }

            // Only the remark for the current stage is read from arg. The date is taken from the
            // client clock, and false records the rejection. The other stage's fields keep what
            // initialization copied.
            if (IsNomina)
            {
                autorizaAdminRechazo.FechaNomina = DateTime.Now;
                autorizaAdminRechazo.AutorizaNomina = false;
                autorizaAdminRechazo.ObservacionNomina = arg.ObservacionNomina;
            }
            else
            {
                autorizaAdminRechazo.FechaDG = DateTime.Now;
                autorizaAdminRechazo.AutorizaDG = false;
                autorizaAdminRechazo.ObservacionDG = arg.ObservacionDG;
            }
            // The caller receives the service result as the dialog result. Cancel always closes
            // with false instead.
            dialogService.Close(await serviceAutorizacion.Rechaza(autorizaAdminRechazo));

        }

        /// <summary>
        /// Sequence numbers are fixed literals that Blazor uses to match elements between renders.
        /// The two field branches use separate ranges, 12–28 and 29–45, so switching stages
        /// replaces the field instead of patching it.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenStack>(0);
            builder.AddAttribute(1, "Gap", "1.5rem");
            builder.AddAttribute(2, "Orientation", Orientation.Vertical);
            builder.AddAttribute(3, "JustifyContent", JustifyContent.SpaceBetween);
            builder.AddAttribute(4, "Style", "height: 100%;");
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(stack =>
            {
                stack.AddMarkupContent(6, "<p>Por favor, escriba el motivo del rechazo</p>\r\n    ");
                stack.OpenComponent<RadzenTemplateForm<AutorizaAdminDto>>(7);
                // Passing the shared object makes the template form's EditContext track the same
                // instance that Submit sends.
                stack.AddAttribute(8, "Data", autorizaAdminRechazo);
                stack.AddAttribute(9, "Style", "width:100%");
                // The callback fires only after the form's validators pass, so an empty remark
                // never reaches Submit through the save button.
                stack.AddAttribute(10, "Submit", EventCallback.Factory.Create<AutorizaAdminDto>(this, args => Submit(args)));
                stack.AddAttribute(11, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                {
                    // The stage fixed at initialization picks the field, so Submit setting
                    // AutorizaNomina does not swap it while the request is in flight.
                    if (IsNomina)
                    {
                        form.OpenComponent<RadzenFormField>(12);
                        form.AddAttribute(13, "Text", "Motivo del rechazo");
                        form.AddAttribute(14, "Style", "width: 100%;");
                        form.AddAttribute(15, "Variant", Variant.Text);
                        form.AddAttribute(16, "ChildContent", (RenderFragment)(field =>
                        {
                            field.OpenComponent<RadzenTextArea>(17);
                            field.AddAttribute(18, "Label", "Motivo del Rechazo");
                            // This Name must match the validator's Component value below, because
                            // RadzenRequiredValidator locates the component it checks by that
                            // name.
                            field.AddAttribute(19, "Name", "observacionNonmina");
                            field.AddAttribute(20, "Rows", 6);
                            // Value, ValueChanged and ValueExpression together form a two-way
                            // binding. ValueExpression tells the EditContext which property the
                            // validator reports on.
                            field.AddAttribute(21, "Value", autorizaAdminRechazo.ObservacionNomina);
                            field.AddAttribute(22, "ValueChanged", EventCallback.Factory.Create<string>(this, value => autorizaAdminRechazo.ObservacionNomina = value));
                            field.AddAttribute(23, "ValueExpression", (Expression<Func<string>>)(() => autorizaAdminRechazo.ObservacionNomina));
                            field.CloseComponent();
                        }));
                        form.AddAttribute(24, "Helper", (RenderFragment)(helper =>
                        {
                            helper.OpenComponent<RadzenRequiredValidator>(25);
                            // Matches the text area's Name in this branch. Renaming one without
                            // the other leaves the remark unvalidated.
                            helper.AddAttribute(26, "Component", "observacionNonmina");
                            helper.AddAttribute(27, "Text", "El motivo es obligatorio");
                            helper.AddAttribute(28, "Style", "position: ");
                            helper.CloseComponent();
                        }));
                        form.CloseComponent();
                    }
                    else
                    {
                        form.OpenComponent<RadzenFormField>(29);
                        form.AddAttribute(30, "Text", "Motivo del rechazo");
                        form.AddAttribute(31, "Style", "width: 100%;");
                        form.AddAttribute(32, "Variant", Variant.Text);
                        form.AddAttribute(33, "ChildContent", (RenderFragment)(field =>
                        {
                            field.OpenComponent<RadzenTextArea>(34);
                            field.AddAttribute(35, "Label", "Motivo del Rechazo");
                            // The DG branch binds ObservacionDG, so only the remark of the
                            // rejecting stage is ever edited in this dialog.
                            field.AddAttribute(36, "Name", "observacionDG");
                            field.AddAttribute(37, "Rows", 6);
                            field.AddAttribute(38, "Value", autorizaAdminRechazo.ObservacionDG);
                            field.AddAttribute(39, "ValueChanged", EventCallback.Factory.Create<string>(this, value => autorizaAdminRechazo.ObservacionDG = value));
                            field.AddAttribute(40, "ValueExpression", (Expression<Func<string>>)(() => autorizaAdminRechazo.ObservacionDG));
                            field.CloseComponent();
                        }));
                        form.AddAttribute(41, "Helper", (RenderFragment)(helper =>
                        {
                            helper.OpenComponent<RadzenRequiredValidator>(42);
                            helper.AddAttribute(43, "Component", "observacionDG");
                            helper.AddAttribute(44, "Text", "El motivo es obligatorio");
                            helper.AddAttribute(45, "Style", "position: ");
                            helper.CloseComponent();
                        }));
                        form.CloseComponent();
                    }
                    form.AddMarkupContent(46, "<br>\r\n        <br>\r\n        ");
                    form.OpenComponent<RadzenStack>(47);
                    form.AddAttribute(48, "Orientation", Orientation.Horizontal);
                    form.AddAttribute(49, "Gap", "1.5rem");
                    form.AddAttribute(50, "AlignItems", AlignItems.Center);
                    form.AddAttribute(51, "JustifyContent", JustifyContent.SpaceBetween);
                    form.AddAttribute(52, "ChildContent", (RenderFragment)(buttons =>
                    {
                        buttons.OpenComponent<RadzenButton>(53);
                        buttons.AddAttribute(54, "Shade", Shade.Default);
                        // A submit-type button triggers the template form's validation and then
                        // its Submit callback. It has no Click handler of its own.
                        buttons.AddAttribute(55, "ButtonType", ButtonType.Submit);
                        buttons.AddAttribute(56, "Text", "Grabar");
                        buttons.AddAttribute(57, "Style", "width:15rem;");
                        buttons.AddAttribute(58, "Icon", "save");
                        buttons.AddAttribute(59, "ButtonStyle", ButtonStyle.Success);
                        buttons.CloseComponent();
                        buttons.AddMarkupContent(60, "\r\n            ");
                        buttons.OpenComponent<RadzenButton>(61);
                        // Cancel goes through OnCancelar rather than the form, so no validation
                        // runs and a missing remark does not block closing.
                        buttons.AddAttribute(62, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, args => OnCancelar()));
                        buttons.AddAttribute(63, "Variant", Variant.Flat);
                        buttons.AddAttribute(64, "Text", "Close");
                        buttons.AddAttribute(65, "Style", "width: 120px");
                        buttons.CloseComponent();
                    }));
                    form.CloseComponent();
                }));
                stack.CloseComponent();
            }));
            builder.CloseComponent();
        }

    }
}
