/*
 * Shows the "baja" request form to a stored user whose role grants access, and submits that form
 * through the request service. OnInitializedAsync opens a busy dialog, loads the "Usr" entry from
 * local storage and passes the user's role id to setPermisosPage, which fills permisosFormatoBaja.
 * A missing entry or any exception redirects to "/Login". BuildRenderTree then draws a loader, an
 * Unauthorized view or the form, depending on Usr and those flags. On a valid submit, the
 * FormularioBaja child calls GuardarNuevaBaja, which sends formatoBajaDto with the user's token,
 * reports the outcome and returns home on success.
 */
using Blazored.LocalStorage;
using ControlRH.Client.Components;

using ControlRH.Client.Services;
using ControlRH.Client.Shared;
using ControlRH.Shared.Dto;
using ControlRH.Shared.LoginDtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using Radzen;
using Radzen.Blazor;
using System.Timers;

namespace ControlRH.Client.Pages.SolitudBaja
{
    /// <summary>
    /// The second route fills numEmpleado from the URL; without that segment numEmpleado stays
    /// null.
    /// </summary>
    [Layout(typeof(Shared.NewMainLayout))]
    [Route("/FormatoBaja")]
    [Route("/FormatoBaja/{numEmpleado}")]
    public class FormatoBaja : ComponentBase
    {
        [CascadingParameter]
        public NewMainLayout Layout { get; set; }

        [Inject]
        private IJSRuntime _jSRuntime { get; set; }
        [Inject]
        private NotificationService NotificationService { get; set; }

        [Inject]
        private DialogService DialogService { get; set; }

        [Inject]
        private NavigationManager NavManager { get; set; }


        [Inject]
        private NavigationManager navegacion { get; set; }

        [Inject]
        private IServiceReporteExcel serviceReporteExcel { get; set; }

        [Inject]
        private IServiceCatMotivoBaja serviceCatMotivoBaja { get; set; }

        [Inject]
        private IServiceCatTipoBaja serviceCatTipoBaja { get; set; }

        [Inject]
        private IServiceSolicitudBaja serviceSolicitudBaja { get; set; }

        [Inject]
        private ILocalStorageService localStorage { get; set; }


        EditContext editContext;
        FormularioBaja formularioBaja;

        private FormatoBajaDto formatoBajaDto = new();

        private CatTipoBajaDto catTipoBajaDto = new CatTipoBajaDto();

        int value;

        /// <summary>
        /// Starts as 13 false entries. A matching role replaces it with a two-element array, and
        /// rendering reads only indexes 0 and 1, so with no match the page shows Unauthorized.
        /// </summary>
        bool[] permisosFormatoBaja = new bool[13];

        int idEmpleado;

        private System.Timers.Timer sessionTimer;
        /// <summary>
        /// Bound from the optional route segment and passed unchanged to the form as
        /// NumeroEmpleado.
        /// </summary>
        [Parameter]
        public string? numEmpleado { get; set; }
        private DateTime SessionExpDateTime;

        UsuarioPODto? Usr;

        protected override async Task OnInitializedAsync()
        {
            Layout.HeadBarTitle = "Formato de Baja";
            await InvokeAsync(StateHasChanged);

            try
            {
                // Not awaited, because OpenAsync completes only when the dialog closes. Awaiting
                // it would stall initialization before reaching the Close call in the finally
                // block.
                ShowBusyDialog();

                var localUsr = await localStorage.GetItemAsync<string>("Usr");
                if (localUsr != null)
                {
                    Usr = JsonConvert.DeserializeObject<UsuarioPODto>(localUsr);

                    // setPermisosPage contains no await, so the flags are set in the same
                    // synchronous step as Usr, and no render can see a user without flags.
                    await setPermisosPage(Usr.permisosUsuario.IdCatRoles);

                    // Returning inside the try still runs the finally block, so the busy dialog is
                    // closed on this path as well.
                    if (numEmpleado != null)
                    {
                        return;
                    }
                }
                else
                {
                    NavManager.NavigateTo("/Login");
                }
            }
            catch (Exception ex)
            {
                NavManager.NavigateTo("/Login");
            }
            finally
            {
                // Closes the loader opened at the start, whether initialization succeeded,
                // redirected or threw.
                DialogService.Close();
            }
        }

        private async Task ShowBusyDialog()
        {
            await DialogService.OpenAsync<Loader>(
                "",
                null,
                new DialogOptions()
                {
                    ShowTitle = false,
                    Style = "min-height:auto;min-width:auto;width:auto",
                    CloseDialogOnEsc = false
                }
                );
        }



        /*Metodo para Enviar Formulario*/
        private async Task GuardarNuevaBaja()
        {
            // Uses the same unawaited pattern as initialization, so the save starts while the
            // loader dialog is open.
            ShowBusyDialog();
            // Usr is only dereferenced from the form's submit, and the form is rendered only after
            // Usr has been loaded.
            if (await serviceSolicitudBaja.GuardaNuevaBajaAsync(formatoBajaDto, Usr!.Token))
            {
                NotificacionFormatoBaja(NotificationSeverity.Success, "¡Éxito!", $"Se guardó la Baja del empleado {formatoBajaDto.NumeroEmpleado}");
                // On success the user leaves the page; passing false for forceLoad keeps it a
                // client-side navigation.
                navegacion.NavigateTo("/", false);
            }
            else
            {
                NotificacionFormatoBaja(NotificationSeverity.Error, "¡Error!", $"No se logró realizar la baja del empleado {formatoBajaDto.NumeroEmpleado}");
            }
            // Runs after both outcomes, so the loader is closed once the service has returned true
            // or false.
            DialogService.Close();
        }

        /// <summary>
        /// Every message shown through this method stays visible for 5000 ms.
        /// </summary>
        private void NotificacionFormatoBaja(NotificationSeverity severity, string summary, string detail)
        {
            NotificationMessage notification = new NotificationMessage()
            {
                Severity = severity,
                Summary = summary,
                Detail = detail,
                Duration = 5000
            };
            NotificationService.Notify(notification);
        }


        private async Task setPermisosPage(int IdRol)
        {
            // Each entry pairs a role test with an action that grants the page's two flags; all
            // five listed roles receive the same grant.
            Dictionary<Predicate<int>, Action> _rolePermissions = new()
            {
                { Id => Id == (int)EnTipoRol.Comprador, () => permisosFormatoBaja = new[] { true, true } },
                { Id => Id == (int)EnTipoRol.Gerente, () => permisosFormatoBaja = new[] { true, true } },
                { Id => Id == (int)EnTipoRol.SuperUsuario, () => permisosFormatoBaja = new[] { true, true } },
                { Id => Id == (int)EnTipoRol.Analista, () => permisosFormatoBaja = new[] { true, true } },
                { Id => Id == (int)EnTipoRol.Reclutador, () => permisosFormatoBaja = new[] { true, true } },
            };

            // Every entry is tested rather than stopping at the first match. For example, if IdRol
            // equals Gerente, only the second predicate is true and permisosFormatoBaja becomes
            // {true, true}.
            foreach (KeyValuePair<Predicate<int>, Action> _rolePermission in _rolePermissions)
            {
                if (_rolePermission.Key.Invoke(IdRol))
                {
                    _rolePermission.Value.Invoke();
                }
            }
        }

        /// <summary>
        /// The sequence numbers are fixed literals the renderer uses to match frames, so each
        /// position keeps its own number across the early returns.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The browser title is set before either early return, so it also appears on the
            // loader and Unauthorized views.
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
            {
                title.AddContent(2, "Control PO - Formato de Baja");
            }));
            builder.CloseComponent();

            // Usr is null before storage has been read and also while a redirect to login is under
            // way.
            if (Usr == null)
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "rz-p-4");
                builder.OpenComponent<Loader>(5);
                builder.CloseComponent();
                builder.CloseElement();
                return;
            }

            // Both flags must be true. A role outside the five listed keeps the default 13-false
            // array and is shown Unauthorized here.
            if (!(permisosFormatoBaja[0] && permisosFormatoBaja[1]))
            {
                builder.OpenComponent<Unauthorized>(6);
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<RadzenStack>(7);
            builder.AddAttribute(8, "Orientation", Orientation.Vertical);
            builder.AddAttribute(9, "AlignItems", AlignItems.Center);
            builder.AddAttribute(10, "JustifyContent", JustifyContent.Normal);
            builder.AddAttribute(11, "Gap", "1rem");
            builder.AddAttribute(12, "Wrap", FlexWrap.NoWrap);
            builder.AddAttribute(13, "Style", "width: 100%");
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<RadzenStack>(15);
                content.AddAttribute(16, "Orientation", Orientation.Horizontal);
                content.AddAttribute(17, "AlignItems", AlignItems.Center);
                content.AddAttribute(18, "JustifyContent", JustifyContent.SpaceBetween);
                content.AddAttribute(19, "Gap", "1rem");
                content.AddAttribute(20, "Wrap", FlexWrap.Wrap);
                content.AddAttribute(21, "Style", "width: 100%");
                content.AddAttribute(22, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<RadzenStack>(23);
                    header.AddAttribute(24, "Orientation", Orientation.Vertical);
                    header.AddAttribute(25, "AlignItems", AlignItems.Start);
                    header.AddAttribute(26, "JustifyContent", JustifyContent.Normal);
                    header.AddAttribute(27, "Gap", "1rem");
                    header.AddAttribute(28, "Wrap", FlexWrap.NoWrap);
                    header.AddAttribute(29, "ChildContent", (RenderFragment)(titleStack =>
                    {
                        titleStack.OpenComponent<RadzenCard>(30);
                        titleStack.AddAttribute(31, "class", "rz-shadow-0 rz-border-radius-3 rz-p-0");
                        titleStack.AddAttribute(32, "Style", "background-color: blueviolet; width: 600px;");
                        titleStack.AddAttribute(33, "ChildContent", (RenderFragment)(titleCard =>
                        {
                            titleCard.OpenComponent<RadzenText>(34);
                            titleCard.AddAttribute(35, "TextStyle", TextStyle.H4);
                            titleCard.AddAttribute(36, "class", "rz-color-on-primary-light");
                            titleCard.AddAttribute(37, "Style", "text-align:center;");
                            titleCard.AddAttribute(38, "ChildContent", (RenderFragment)(titleText =>
                            {
                                titleText.AddMarkupContent(39, "<strong>Formato Baja</strong>");
                            }));
                            titleCard.CloseComponent();
                        }));
                        titleStack.CloseComponent();
                    }));
                    header.CloseComponent();

                    header.OpenComponent<RadzenImage>(40);
                    header.AddAttribute(41, "Path", "Images/cosmicLogo.png");
                    header.AddAttribute(42, "Style", "width: 5rem;");
                    header.CloseComponent();
                }));
                content.CloseComponent();

                content.OpenComponent<FormularioBaja>(43);
                // The form receives the page's formatoBajaDto field, and GuardarNuevaBaja sends
                // that same field when the form reports a valid submit.
                content.AddAttribute(44, "FormatoBajaDto", formatoBajaDto);
                // Creating the callback with this page as receiver makes the page re-render after
                // GuardarNuevaBaja finishes.
                content.AddAttribute(45, "OnValidSubmit", EventCallback.Factory.Create(this, GuardarNuevaBaja));
                content.AddAttribute(46, "NumeroEmpleado", numEmpleado);
                // After rendering, the live FormularioBaja instance is stored in formularioBaja so
                // page code can reach it.
                content.AddComponentReferenceCapture(47, component => formularioBaja = (FormularioBaja)component);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }



    }
}
