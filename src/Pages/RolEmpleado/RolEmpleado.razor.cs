/*
 * Renders the role-per-employee page behind a permission check. On initialization it sets the
 * layout header title, reads the stored user JSON from browser local storage, and derives page
 * permission flags from the user's role id. A missing storage entry or any exception along the way
 * sends the user to the login route. Rendering then branches three ways: a loader while no user is
 * set, a title header plus the RolEmpleadoCRUD component when the first permission flag is true,
 * and the Unauthorized component otherwise.
 */
using System;
using System.Timers;
using System.Threading.Tasks;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Radzen.Blazor;
using Radzen;
using ControlRH.Shared.Dto;
using ControlRH.Client.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Blazored.LocalStorage;
using ControlRH.Shared.LoginDtos;
using ControlRH.Client.Shared;
using Newtonsoft.Json;

namespace ControlRH.Client.Pages.RolEmpleado
{
    [Layout(typeof(NewMainLayout))]
    [Route("/RolPorEmpleado")]
    public class RolEmpleado : ComponentBase
    {
        [CascadingParameter]
        public NewMainLayout Layout { get; set; }
        [Inject]
        private NotificationService NotificationService { get; set; }
        [Inject]
        private DialogService DialogService { get; set; }
        [Inject]
        private NavigationManager NavManager { get; set; }

        [Inject] private ILocalStorageService localStorage { get; set; }

        //Timer for session
        private System.Timers.Timer? sessionTimer;
        private DateTime SessionExpDateTime;
        /// <summary>
        /// Deserialized user, null until local storage yields a value; while it is null
        /// BuildRenderTree shows only the loader.
        /// </summary>
        private UsuarioPODto Usr;

        protected override async Task OnInitializedAsync()
        {
            Layout.HeadBarTitle = "Rol Por Empleado";
            // Requests a render of this component before the awaited storage read below, so the
            // update is not held back by it.
            await InvokeAsync(StateHasChanged);

            try
            {
                ShowBusyDialog();
                // A null result, as when nothing is stored under the "Usr" key, takes the else
                // branch to the login route.
                string localUsr = await localStorage.GetItemAsync<string>("Usr");

                if (localUsr != null)
                {
                    // The stored value is JSON text of UsuarioPODto; its
                    // permisosUsuario.IdCatRoles selects the permission set.
                    Usr = JsonConvert.DeserializeObject<UsuarioPODto>(localUsr);

                    //Establecemos los permisos de la página
                    await setPermisosPage(Usr.permisosUsuario.IdCatRoles);
                }
                else
                {
                    NavManager.NavigateTo("/Login", forceLoad: false);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the storage read, the deserialization or the permission
                // lookup also redirects to login.
                NavManager.NavigateTo("/Login", forceLoad: false);
            }
            finally
            {
                // Runs on every path, including both redirects, to close the loader dialog opened
                // by ShowBusyDialog.
                DialogService.Close();
            }

        }

        /// <summary>
        /// Opens the Loader component as a modal dialog with no title and with Escape dismissal
        /// turned off.
        /// </summary>
        private async Task ShowBusyDialog()
        {
            await DialogService.OpenAsync<Loader>("", options: new DialogOptions()
            {
                ShowTitle = false,
                Style = "min-height:auto;min-width:auto;width:auto",
                CloseDialogOnEsc = false
            });
        }

        #region NOTIFICACIONES
        /// <summary>
        /// Shows a toast with the given severity, summary and detail that stays for 5000 ms, that
        /// is five seconds.
        /// </summary>
        void NotificacionFormatoBaja(NotificationSeverity severity, string summary, string detail)
        {
            NotificationMessage mymessage = new NotificationMessage
            {
                Severity = severity,
                Summary = summary,
                Detail = detail,
                Duration = 5000
            };
            NotificationService.Notify(mymessage);

        }
        #endregion NOTIFICACIONES

        //Carga de permisos
        bool[] permisosRolEmpleado = new bool[13];

        /// <summary>
        /// Replaces permisosRolEmpleado according to the role id. Roles 1 and 2 get a one-element
        /// array holding true, role 7 a one-element array holding false, and any other id keeps the
        /// initial 13-element array, all false. Rendering reads only index 0, so IdRol 2 shows the
        /// page while IdRol 7 or 5 shows Unauthorized.
        /// </summary>
        private async Task setPermisosPage(int IdRol)
        {
            // Keys are predicates rather than ids, so every entry is tested in turn; the three
            // test distinct values, so at most one handler runs.
            var permissionHandlers = new Dictionary<Predicate<int>, Action>
            {
               { (Rol) => Rol == 1, () =>
                                    {
                                        //Rh - Permiso total
                                        permisosRolEmpleado = new bool[] { true };

                                    }
               },
               { (Rol) => Rol == 2, () =>
                                    {
                                        //Gestion humana
                                        permisosRolEmpleado = new bool[] { true };

                                    }
               },
               { (Rol) => Rol == 7, () =>
                                    {
                                        // Empleado normal
                                        permisosRolEmpleado = new bool[1];
                                    }
               }
            };

            // Ejecutar la función correspondiente
            foreach (var handler in permissionHandlers)
            {
                if (handler.Key(IdRol))
                {
                    handler.Value();
                }
            }
        }

        /// <summary>
        /// Hand-written render tree; each sequence number should stay constant for its call site so
        /// Blazor's diff can match nodes between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The browser tab title is set on every branch, before the loader, content or
            // Unauthorized choice.
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.AddContent(2, "Control PO - Rol Por Empleado");
            }));
            builder.CloseComponent();

            // Usr is null before initialization finishes and after a redirect to login, so only
            // the loader is shown.
            if (Usr == null)
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "rz-p-4");
                builder.OpenComponent<Loader>(5);
                builder.CloseComponent();
                builder.CloseElement();
                return;
            }

            // Index 0 is the only flag consulted; it is true only after role 1 or 2 was handled.
            if (permisosRolEmpleado[0])
            {
                // Outer vertical stack: the header row first, then the CRUD component below it.
                builder.OpenComponent<RadzenStack>(6);
                builder.AddAttribute(7, "Orientation", Orientation.Vertical);
                builder.AddAttribute(8, "AlignItems", AlignItems.Center);
                builder.AddAttribute(9, "JustifyContent", JustifyContent.Normal);
                builder.AddAttribute(10, "Gap", "1rem");
                builder.AddAttribute(11, "Wrap", FlexWrap.NoWrap);
                builder.AddAttribute(12, "Style", "width: 100%");
                builder.AddAttribute(13, "ChildContent", (RenderFragment)(outerStack =>
                {
                    // Header row lets the title card and logo wrap on narrow widths and spreads
                    // them apart with SpaceBetween.
                    outerStack.OpenComponent<RadzenStack>(14);
                    outerStack.AddAttribute(15, "Orientation", Orientation.Horizontal);
                    outerStack.AddAttribute(16, "AlignItems", AlignItems.Center);
                    outerStack.AddAttribute(17, "JustifyContent", JustifyContent.SpaceBetween);
                    outerStack.AddAttribute(18, "Gap", "1rem");
                    outerStack.AddAttribute(19, "Wrap", FlexWrap.Wrap);
                    outerStack.AddAttribute(20, "Style", "width: 100%");
                    outerStack.AddAttribute(21, "ChildContent", (RenderFragment)(headerStack =>
                    {
                        headerStack.OpenComponent<RadzenStack>(22);
                        headerStack.AddAttribute(23, "Orientation", Orientation.Vertical);
                        headerStack.AddAttribute(24, "AlignItems", AlignItems.Start);
                        headerStack.AddAttribute(25, "JustifyContent", JustifyContent.Normal);
                        headerStack.AddAttribute(26, "Gap", "1rem");
                        headerStack.AddAttribute(27, "Wrap", FlexWrap.NoWrap);
                        headerStack.AddAttribute(28, "ChildContent", (RenderFragment)(titleStack =>
                        {
                            titleStack.OpenComponent<RadzenCard>(29);
                            titleStack.AddAttribute(30, "class", "rz-shadow-0 rz-border-radius-3 rz-p-0");
                            titleStack.AddAttribute(31, "Style", "background-color: blueviolet; width: 600px;");
                            titleStack.AddAttribute(32, "ChildContent", (RenderFragment)(card =>
                            {
                                card.OpenComponent<RadzenText>(33);
                                card.AddAttribute(34, "TextStyle", TextStyle.H4);
                                card.AddAttribute(35, "class", "rz-color-on-primary-light");
                                card.AddAttribute(36, "Style", "text-align:center;");
                                card.AddAttribute(37, "ChildContent", (RenderFragment)(text =>
                                {
                                    text.AddMarkupContent(38, "<strong>Rol por Empleado</strong>");
                                }));
                                card.CloseComponent();
                            }));
                            titleStack.CloseComponent();
                        }));
                        headerStack.CloseComponent();
                        headerStack.AddMarkupContent(39, "\r\n            ");
                        headerStack.OpenComponent<RadzenImage>(40);
                        headerStack.AddAttribute(41, "Path", "Images/cosmicLogo.png");
                        headerStack.AddAttribute(42, "Style", "width: 5rem;");
                        headerStack.CloseComponent();
                    }));
                    outerStack.CloseComponent();
                    outerStack.AddMarkupContent(43, "\r\n\r\n\r\n        ");
                    // Opened without attributes, so this page passes nothing to the CRUD
                    // component.
                    outerStack.OpenComponent<RolEmpleadoCRUD>(44);
                    outerStack.CloseComponent();
                }));
                builder.CloseComponent();
                // Returning here keeps the Unauthorized component from also being added.
                return;
            }

            // Reached when a user is loaded but flag 0 is false: role 7, or any role without a
            // handler.
            builder.OpenComponent<Unauthorized>(45);
            builder.CloseComponent();
        }

    }
}
