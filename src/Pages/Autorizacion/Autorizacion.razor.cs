/*
 * Lists pending position activations for the signed-in user to authorize or reject, as a Blazor
 * page built in code rather than markup. On init it reads the serialized user from browser local
 * storage, derives the role flags and the permission pair, and loads either the full payroll list
 * or the list for this user's id into listDatos. It goes to /Login when there is no stored user or
 * when any exception occurs. BuildRenderTree shows a loader until loading ends, then either a
 * header and a Radzen grid or an Unauthorized component. Each grid row has buttons to open
 * read-only side dialogs, confirm and send an authorization, or open a rejection dialog; the
 * authorize and reject paths remove the row from listDatos and reload the grid held in
 * dataActivacion.
 */
using Blazored.LocalStorage;
using ControlRH.Client.Components;
using ControlRH.Client.Services;
using ControlRH.Client.Shared;
using ControlRH.Shared.Dto;
using ControlRH.Shared.Dto.Autorizaciones;
using ControlRH.Shared.LoginDtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;
using Radzen;
using Radzen.Blazor;

namespace ControlRH.Client.Pages.Autorizacion
{
    /// <summary>
    /// The page uses the NewMainLayout layout and answers at /Autorizacion. It must render inside
    /// that layout so the cascading Layout parameter is set when OnInitializedAsync writes the
    /// header title.
    /// </summary>
    [Layout(typeof(ControlRH.Client.Shared.NewMainLayout))]
    [Route("/Autorizacion")]
    public class Autorizacion : ComponentBase
    {

        /// <summary>
        /// Cascaded by the layout. OnInitializedAsync writes HeadBarTitle on it before its try
        /// block, so a missing layout would throw without being redirected to login.
        /// </summary>
        [CascadingParameter]
        public NewMainLayout Layout { get; set; }

        /// <summary>
        /// Backend calls used here: LeeDatos for the payroll list, LeeDatosDG for one user's list,
        /// and Autoriza to send an authorization.
        /// </summary>
        [Inject]
        private IServiceAutorizacion serviceAutorizacion { get; set; }

        [Inject]
        private NotificationService _NotificationService { get; set; }

        [Inject]
        private DialogService DialogService { get; set; }

        [Inject]
        private TooltipService _TooltipService { get; set; }

        [Inject]
        private NavigationManager NavManager { get; set; }

        [Inject]
        private ILocalStorageService localStorage { get; set; }

        public string PanelTitle { get; set; }

        /// <summary>
        /// Deserialized from the "Usr" local storage entry. BuildRenderTree keeps showing the
        /// loader while this is null, which is the case when no entry exists and the page is
        /// navigating to login.
        /// </summary>
        UsuarioPODto Usr;
        /// <summary>
        /// Header text shown by RenderEncabezado. It stays empty unless one of the two load
        /// branches in OnInitializedAsync sets it.
        /// </summary>
        string titulo = "";

        /// <summary>
        /// Starts true and is cleared only in the finally block of OnInitializedAsync, so it ends
        /// false whether loading succeeded, returned early or failed.
        /// </summary>
        private bool isLoading = true;
        private bool isLoadingDetails = true;

        /// <summary>
        /// Runs once per page instance. It sets the header title, restores the user, fills
        /// permisosAutorizaciones through setPermisosPage, derives the role flags, and then loads
        /// the list that matches both. Permissions must be set before the branches below, because
        /// those branches index permisosAutorizaciones.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            Layout.HeadBarTitle = "Autorización";
            // Requests a render before the awaits below. isLoading is already true from its
            // initializer, so this render shows the loader.
            await InvokeAsync(() => StateHasChanged());
            try
            {
                isLoading = true;
                // Yields null when the browser holds no "Usr" item, which leads to the login
                // redirect in the else branch.
                var storage = await localStorage.GetItemAsync<string>("Usr");

                if (storage != null)
                {

                    // The stored JSON must contain permisosUsuario and usuario. If either is
                    // missing, the member access that follows throws, and the catch turns that
                    // into a redirect to login.
                    Usr = JsonConvert.DeserializeObject<UsuarioPODto>(storage);
                    // Must run before the flag and branch checks, because it replaces
                    // permisosAutorizaciones. For a role that matches none of its entries, the
                    // array stays all false.
                    await setPermisosPage(Usr.permisosUsuario.IdCatRoles);
                    // At most one of the two flags can be true, since a role id equals at most one
                    // of 5 and 6.
                    IsNomina = Usr.permisosUsuario.IdCatRoles == 5;
                    IsDG = Usr.permisosUsuario.IdCatRoles == 6;
                    int IdUsuario = Usr.usuario.IdUsuario;

                    // Role 5 gives permissions {true, false} and IsNomina true, so this branch
                    // loads the full payroll list. Role 6 gives {false, true} and IsDG true, so
                    // the next branch loads only the list for this user's id. For any other role
                    // neither branch runs, and listDatos keeps its empty initial list.
                    if (permisosAutorizaciones[0] && IsNomina)
                    {
                        titulo = "Autorización Nóminas";
                        listDatos = await serviceAutorizacion.LeeDatos();

                    }

                    else if (permisosAutorizaciones[1] && IsDG)
                    {
                        titulo = "Autorización Dirección General";
                        listDatos = await serviceAutorizacion.LeeDatosDG(IdUsuario);
                    }


                    // isLoading is still true here, so this render still shows the loader. The
                    // grid appears on the render Blazor performs after OnInitializedAsync
                    // completes.
                    await InvokeAsync(() => StateHasChanged());


                    // The info notice appears only when a list was actually loaded and came back
                    // empty. A user whose role matched no branch gets the error notice below
                    // instead.
                    if ((!listDatos.Any() && permisosAutorizaciones[0] && IsNomina) || (!listDatos.Any() && permisosAutorizaciones[1] && IsDG))
                    {
                        _NotificationService.Notify(new NotificationMessage
                        {
                            Severity = NotificationSeverity.Info,
                            Summary = $"Información:",
                            Detail = $"No hay datos para mostrar",
                            Duration = TimeSpan.FromSeconds(3).TotalMilliseconds
                        });
                    }

                    // Neither role flag is set. After the notice, the finally block still clears
                    // isLoading, and BuildRenderTree then shows Unauthorized because no
                    // permission-and-flag pair holds.
                    if (!IsNomina && !IsDG)
                    {
                        _NotificationService.Notify(new NotificationMessage
                        {
                            Severity = NotificationSeverity.Error,
                            Summary = $"No Autorizado:",
                            Detail = $"No tiene autorización sobre este modulo",
                            Duration = TimeSpan.FromSeconds(3).TotalMilliseconds
                        });
                        // Returning from inside the try still runs the finally block.
                        return;
                    }

                }
                else
                {

                    // NavigateTo is called with forceLoad false and replace false: the app routes
                    // without a full page reload and adds a history entry.
                    NavManager.NavigateTo("/Login", false, false);

                }



            }
            catch
            {
                // Any exception during loading, such as a failing service call or unreadable
                // stored JSON, sends the user to login instead of showing an error.
                NavManager.NavigateTo("/Login", false, false);
            }
            finally
            {
                isLoading = false;
            }


            return;
        }


        /// <summary>
        /// Opens a side dialog at the bottom of the screen, passing the row's specific-function
        /// text to FuncionEspecifica as Descripcion. The dialog result is awaited but not used. The
        /// method is async void so it fits the Action that AgregaBoton wires to the button.
        /// </summary>
        private async void formDescriptiva(DatosActivacionAdminDto value)
        {
            var resultado = await DialogService.OpenSideAsync<FuncionEspecifica>("Función Específica", new Dictionary<string, object>
            {
                { "Descripcion", value.FuncionEspecificaDesc },
            }, new Radzen.SideDialogOptions
            {
                CloseDialogOnOverlayClick = true,
                Position = Radzen.DialogPosition.Bottom,
                ShowMask = true,
                CssClass = "rz-border-radius-5",
                ShowTitle = true,
                ShowClose = true
            });
        }

        /// <summary>
        /// Uses the same dialog component and options as formDescriptiva, but passes the row's
        /// Observaciones as Descripcion.
        /// </summary>
        private async void formObservaciones(DatosActivacionAdminDto value)
        {
            var resultado = await DialogService.OpenSideAsync<FuncionEspecifica>("Observaciones", new Dictionary<string, object>
            {
                { "Descripcion", value.Observaciones },
            }, new Radzen.SideDialogOptions
            {
                CloseDialogOnOverlayClick = true,
                Position = Radzen.DialogPosition.Bottom,
                ShowMask = true,
                CssClass = "rz-border-radius-5",
                ShowTitle = true,
                ShowClose = true
            });
        }


        /// <summary>
        /// Asks for confirmation, fills the shared nuevaautorizacion object from the clicked row,
        /// and sends it through Autoriza. It then updates listDatos, reloads the grid and reports
        /// the outcome.
        /// </summary>
        private async void autorizaPuesto(DatosActivacionAdminDto value)
        {

            var resultado = await DialogService.Confirm("Por favor, confirme la autorización", "Autorización",
                                                           new ConfirmOptions()
                                                           {
                                                               OkButtonText = "Sí",
                                                               CancelButtonText = "No"
                                                           });

            // Confirm yields null when the dialog is closed without a choice. Both null and "No"
            // (false) leave everything unchanged.
            if (resultado.HasValue)
            {

                if (resultado.Value)
                {
                    // nuevaautorizacion is one object reused across clicks. Only the properties
                    // assigned here are overwritten, so any property set by an earlier call and
                    // not reassigned keeps its earlier value.
                    nuevaautorizacion.IdAutorizacion = value.IdAutorizacion;
                    nuevaautorizacion.IdPuestoActivacion = value.idPuestoactivacion;
                    nuevaautorizacion.IdCatAutorizaNomina = value.IdCatAutorizaNomina;
                    nuevaautorizacion.IdCatAutorizaDG = value.IdCatAutorizaDG;

                    // Payroll users stamp the current time as the payroll date and set only the
                    // payroll approval.
                    if (IsNomina)
                    {
                        nuevaautorizacion.FechaNomina = DateTime.Now;
                        nuevaautorizacion.AutorizaNomina = true;
                        nuevaautorizacion.ObservacionNomina = value.ObservacionNomina;
                    }
                    else
                    {
                        // Reached when IsNomina is false, which for a user who can see the grid
                        // means a DG user. The payroll date and observation are copied from the
                        // row, AutorizaNomina is set to true, and the DG part is stamped with the
                        // current time.
                        nuevaautorizacion.FechaNomina = value.FechaNomina;
                        nuevaautorizacion.AutorizaNomina = true;
                        nuevaautorizacion.ObservacionNomina = value.ObservacionNomina;
                        nuevaautorizacion.FechaDG = DateTime.Now;
                        nuevaautorizacion.AutorizaDG = true;
                        nuevaautorizacion.ObservacionDG = value.ObservacionDG;
                    }



                    bool resultadoAutorizacion;
                    try
                    {
                        // If Autoriza throws, the exception message is shown and the method
                        // returns before listDatos or the grid is touched.
                        resultadoAutorizacion = await serviceAutorizacion.Autoriza(nuevaautorizacion);
                    }
                    catch (Exception ex)
                    {
                        _NotificationService.Notify(new NotificationMessage
                        {
                            Severity = NotificationSeverity.Error,
                            Summary = $"Error:",
                            Detail = ex.Message,
                            Duration = TimeSpan.FromSeconds(3).TotalMilliseconds
                        });
                        return;
                    }

                    // Only an authorized item leaves the pending list.
                    if (resultadoAutorizacion)
                        listDatos.Remove(value);
                    // The grid is bound to the same listDatos instance, so Reload makes it read
                    // the list again and drop a removed row. This runs for both outcomes; when
                    // Autoriza returned false, the list is unchanged. dataActivacion is set
                    // because this method is reachable only from a button inside the rendered
                    // grid.
                    await InvokeAsync(() => StateHasChanged());
                    dataActivacion.Reload();

                    if (resultadoAutorizacion)
                    {
                        _NotificationService.Notify(new NotificationMessage
                        {
                            Severity = NotificationSeverity.Info,
                            Summary = $"Autorización",
                            Detail = $"Se autorizó con éxito",
                            Duration = TimeSpan.FromSeconds(3).TotalMilliseconds
                        });
                    }
                    else
                    {
                        _NotificationService.Notify(new NotificationMessage
                        {
                            Severity = NotificationSeverity.Error,
                            Summary = $"Autorización",
                            Detail = $"No se pudo autorizar",
                            Duration = TimeSpan.FromSeconds(3).TotalMilliseconds
                        });
                    }
                }
            }


        }

        /// <summary>
        /// Holds the row last passed to RechazaPuesto. TerminaRechaza removes this same item, so it
        /// depends on RechazaPuesto having run first.
        /// </summary>
        DatosActivacionAdminDto datosAutorizaAdminDto = new DatosActivacionAdminDto();
        /// <summary>
        /// Stores the row, then opens FormRechazaAutorizacion with the row's folio as title and the
        /// row as its datosAutorizaAdminDto parameter. The rejection itself is carried out inside
        /// that dialog.
        /// </summary>
        private async void RechazaPuesto(DatosActivacionAdminDto value)
        {

            datosAutorizaAdminDto = value;

            var resultado = await DialogService.OpenAsync<FormRechazaAutorizacion>($"Folio {datosAutorizaAdminDto.IdActivacion}",
                new Dictionary<string, object>
                    {
                        { "datosAutorizaAdminDto", datosAutorizaAdminDto},
                    },
            new DialogOptions
            {
                Width = "700px",
                Height = "412px",
                Resizable = true,
                Draggable = true
            }


            );

            // Only a dialog closed with the boolean true counts as a rejection. Closing it any
            // other way yields null or another value and leaves the row in place.
            if (resultado is bool rechazado && rechazado)
            {

                listDatos.Remove(value);
                await InvokeAsync(() => StateHasChanged());
                dataActivacion.Reload();

            }
        }

        /// <summary>
        /// When opcion is true, removes the row stored by RechazaPuesto, re-renders, reloads the
        /// grid and posts an info notification. When opcion is false it does nothing.
        /// </summary>
        private async void TerminaRechaza(bool opcion)
        {
            if (opcion)
            {
                listDatos.Remove(datosAutorizaAdminDto);
                await InvokeAsync(() => StateHasChanged());
                dataActivacion.Reload();

                _NotificationService.Notify(new NotificationMessage
                {
                    Severity = NotificationSeverity.Info,
                    Summary = $"Autorización",
                    Detail = $"Se autorizó con éxito",
                    Duration = TimeSpan.FromSeconds(3).TotalMilliseconds
                });

            }
        }

        /// <summary>
        /// Opens a tooltip anchored at the hovered element, taking its text from options.Text.
        /// </summary>
        private void ShowTooltip(ElementReference elementReference, TooltipOptions options) => _TooltipService.Open(elementReference, options.Text, options);


        /// <summary>
        /// Maps role ids to permission pairs through a dictionary of predicate-action entries.
        /// Every entry is tested, and each match replaces permisosAutorizaciones with a new
        /// two-element array. For example, IdRol 6 matches only the third entry and yields {false,
        /// true}, IdRol 1 yields {true, true}, and an id such as 3 matches nothing and leaves the
        /// array as it was.
        /// </summary>
        private async Task setPermisosPage(int IdRol)
        {

            Dictionary<Predicate<int>, Action> idRoles = new Dictionary<Predicate<int>, Action>
            {
                { Id => Id == 1, () => { permisosAutorizaciones = new bool[] { true, true}; } },
                { Id => Id == 5, () => { permisosAutorizaciones = new bool[] { true, false}; } },
                { Id => Id == 6, () => { permisosAutorizaciones = new bool[] { false, true}; } }

            };

            foreach (var rol in idRoles)
            {
                if (rol.Key(IdRol))
                {
                    rol.Value();
                }
            }

        }

        /// <summary>
        /// Each render emits only one of three outputs, because of the early returns: the loader,
        /// the header plus grid, or Unauthorized. Sequence numbers are fixed literals per call
        /// site, as Blazor's diffing expects.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<title>Autorización</title>");

            // The loader also stays on screen while Usr is null, which covers the
            // redirect-to-login case.
            if (Usr == null || isLoading)
            {
                builder.OpenElement(1, "div");
                builder.AddAttribute(2, "class", "puff-in-center rz-p-4");
                builder.OpenComponent<Loader>(3);
                builder.CloseComponent();
                builder.CloseElement();
                return;
            }

            // Uses the same pairing as the load branches in OnInitializedAsync, so a user needs
            // both the permission entry and the matching role flag to see the grid.
            if ((permisosAutorizaciones[0] && IsNomina) || (permisosAutorizaciones[1] && IsDG))
            {
                builder.OpenComponent<RadzenStack>(4);
                builder.AddAttribute(5, "Orientation", Orientation.Horizontal);
                builder.AddAttribute(6, "AlignItems", AlignItems.Center);
                builder.AddAttribute(7, "JustifyContent", JustifyContent.SpaceBetween);
                builder.AddAttribute(8, "Gap", "1rem");
                builder.AddAttribute(9, "Wrap", FlexWrap.Wrap);
                builder.AddAttribute(10, "Style", "width: 100%");
                // RenderEncabezado matches the RenderFragment signature, so the method group is
                // passed as the stack's child content.
                builder.AddAttribute(11, "ChildContent", (RenderFragment)RenderEncabezado);
                builder.CloseComponent();

                builder.OpenComponent<RadzenStack>(12);
                builder.AddAttribute(13, "Orientation", Orientation.Vertical);
                builder.AddAttribute(14, "Gap", "0rem");
                builder.AddAttribute(15, "ChildContent", (RenderFragment)RenderTabla);
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<Unauthorized>(16);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds a vertical stack holding a colored card that shows titulo in bold, followed by a
        /// logo image. Each nested lambda receives its own builder, so its sequence numbers start
        /// again at 0.
        /// </summary>
        private void RenderEncabezado(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenStack>(0);
            builder.AddAttribute(1, "Orientation", Orientation.Vertical);
            builder.AddAttribute(2, "AlignItems", AlignItems.Start);
            builder.AddAttribute(3, "JustifyContent", JustifyContent.Normal);
            builder.AddAttribute(4, "Gap", "1rem");
            builder.AddAttribute(5, "Wrap", FlexWrap.NoWrap);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(tarjeta =>
            {
                tarjeta.OpenComponent<RadzenCard>(0);
                tarjeta.AddAttribute(1, "class", "rz-shadow-0 rz-border-radius-3 rz-p-0");
                tarjeta.AddAttribute(2, "Style", "background-color: blueviolet; width: 600px;");
                tarjeta.AddAttribute(3, "ChildContent", (RenderFragment)(texto =>
                {
                    texto.OpenComponent<RadzenText>(0);
                    texto.AddAttribute(1, "TextStyle", TextStyle.H4);
                    texto.AddAttribute(2, "class", "rz-color-on-primary-light");
                    texto.AddAttribute(3, "Style", "text-align:center;");
                    texto.AddAttribute(4, "ChildContent", (RenderFragment)(negrita =>
                    {
                        negrita.OpenElement(0, "strong");
                        negrita.AddContent(1, titulo);
                        negrita.CloseElement();
                    }));
                    texto.CloseComponent();
                }));
                tarjeta.CloseComponent();
            }));
            builder.CloseComponent();

            // Sequences 7 to 9 continue after the 0 to 6 used by the stack above on this same
            // builder.
            builder.OpenComponent<RadzenImage>(7);
            builder.AddAttribute(8, "Path", "Images/cosmicLogo.png");
            builder.AddAttribute(9, "Style", "width: 5rem;");
            builder.CloseComponent();
        }

        /// <summary>
        /// Binds the grid to listDatos and takes its columns from RenderColumnas. The reference
        /// capture stores the grid instance in dataActivacion after it renders, so the row handlers
        /// can call Reload.
        /// </summary>
        private void RenderTabla(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenDataGrid<DatosActivacionAdminDto>>(0);
            builder.AddAttribute(1, "Data", listDatos);
            builder.AddAttribute(2, "AllowPaging", true);
            builder.AddAttribute(3, "PagerHorizontalAlign", HorizontalAlign.Center);
            builder.AddAttribute(4, "AllowSorting", true);
            builder.AddAttribute(5, "PageSizeOptions", pageSizeOptions);
            builder.AddAttribute(6, "ShowPagingSummary", showPagerSummary);
            builder.AddAttribute(7, "PagingSummaryFormat", pagingSummaryFormat);
            builder.AddAttribute(8, "class", "rz-shadow-0 rz-border-radius-3 rz-shadow-6");
            builder.AddAttribute(9, "Density", Density.Compact);
            builder.AddAttribute(10, "GridLines", DataGridGridLines.Both);
            builder.AddAttribute(11, "PageSize", 7);
            builder.AddAttribute(12, "AllowColumnResize", true);
            builder.AddAttribute(13, "ColumnWidth", "Auto");
            builder.AddAttribute(14, "EmptyText", "No hay autorizaciones pendientes");
            builder.AddAttribute(15, "Columns", (RenderFragment)RenderColumnas);
            builder.AddComponentReferenceCapture(16, valor => dataActivacion = (RadzenDataGrid<DatosActivacionAdminDto>)valor);
            builder.CloseComponent();
        }

        /// <summary>
        /// The four information columns share AgregaColumna and each gets a per-row template
        /// method. The actions column is built inline with a fixed width, after the region
        /// sequences 0 to 3.
        /// </summary>
        private void RenderColumnas(RenderTreeBuilder builder)
        {
            AgregaColumna(builder, 0, "Creado por:", TextAlign.Start, PlantillaCreador);
            AgregaColumna(builder, 1, "Empresa", TextAlign.Center, PlantillaEmpresa);
            AgregaColumna(builder, 2, "Puesto", TextAlign.Center, PlantillaPuesto);
            AgregaColumna(builder, 3, "Datos", TextAlign.Center, PlantillaDatos);

            builder.OpenComponent<RadzenDataGridColumn<DatosActivacionAdminDto>>(4);
            builder.AddAttribute(5, "Title", "Acciones");
            builder.AddAttribute(6, "Sortable", false);
            builder.AddAttribute(7, "Frozen", true);
            builder.AddAttribute(8, "Width", "120px");
            builder.AddAttribute(9, "TextAlign", TextAlign.Center);
            builder.AddAttribute(10, "Template", (RenderFragment<DatosActivacionAdminDto>)PlantillaAcciones);
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps each column in a region so its inner sequence numbers can restart at 0 on every
        /// call. The caller's distinct sequence argument keeps the columns apart in the diff.
        /// </summary>
        private static void AgregaColumna(RenderTreeBuilder builder, int sequence, string encabezado, TextAlign alineacion, RenderFragment<DatosActivacionAdminDto> plantilla)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<RadzenDataGridColumn<DatosActivacionAdminDto>>(0);
            builder.AddAttribute(1, "Filterable", false);
            builder.AddAttribute(2, "Sortable", false);
            builder.AddAttribute(3, "Title", encabezado);
            builder.AddAttribute(4, "Frozen", true);
            builder.AddAttribute(5, "Width", "auto");
            builder.AddAttribute(6, "TextAlign", alineacion);
            builder.AddAttribute(7, "Template", plantilla);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Each template returns a RenderFragment for one row that stacks label-value lines through
        /// AgregaPila and AgregaDato.
        /// </summary>
        private RenderFragment PlantillaCreador(DatosActivacionAdminDto data) => builder => AgregaPila(builder, contenido =>
        {
            AgregaDato(contenido, 0, "Folio:\u00A0", data.IdActivacion, "black");
            AgregaDato(contenido, 1, "Empleado Num \u00A0", data.NumeroEmpleadoCreo, "black");
            AgregaDato(contenido, 2, "Nombre: \u00A0", data.NombreEmpleadoCreo, "black");
            AgregaDato(contenido, 3, "Fecha Creación: \u00A0", data.FechaCreacion, "black");
            // The payroll authorization date line is visible only when IsNomina is false, so DG
            // users see it and payroll users do not.
            AgregaDato(contenido, 4, "Autorización Nóminas: \u00A0", data.FechaNomina, "black", !IsNomina);
        });

        private RenderFragment PlantillaEmpresa(DatosActivacionAdminDto data) => builder => AgregaPila(builder, contenido =>
        {
            AgregaDato(contenido, 0, "Cliente: \u00A0", data.ClienteNombre, "black");
            AgregaDato(contenido, 1, "División: \u00A0", data.DivisionNombre, "black");
            AgregaDato(contenido, 2, "Unidad Negocio: \u00A0", data.UnidadNegocioNombre, "black");
            AgregaDato(contenido, 3, "UEN: \u00A0", Tools.formatUEN(data.UEN), "blueviolet");
            AgregaDato(contenido, 4, "Empresa Tenedora: \u00A0", data.EmpresaNombre, "black");
        });

        private RenderFragment PlantillaPuesto(DatosActivacionAdminDto data) => builder => AgregaPila(builder, contenido =>
        {
            AgregaDato(contenido, 0, "GClave: \u00A0", data.PuestoGclave, "black");
            AgregaDato(contenido, 1, "Pesto: \u00A0", data.Puesto, "blueviolet");
            AgregaDato(contenido, 2, "Categoría: \u00A0", data.Categoria, "blueviolet");
            AgregaDato(contenido, 3, "Sueldo Diario: \u00A0", Tools.formatDinero(data.SueldoDiarioBase), "blueviolet");

            // seguroVida is a shared field written while each row renders and read straight after
            // for that same row, so its value always reflects the row rendered last. A row whose
            // EmpresaNombre equals this literal shows "Seguro de Vida: Sí"; any other name,
            // including null, hides that line.
            if (data.EmpresaNombre == "Compañía Ficticia del Norte")
            {
                seguroVida = true;
            }
            else
            {
                seguroVida = false;
            }

            // Region 4 repeats AgregaDato's label-value layout, but with the fixed text "Sí" and
            // visibility taken from seguroVida.
            contenido.OpenRegion(4);
            contenido.OpenComponent<RadzenStack>(0);
            contenido.AddAttribute(1, "Style", "width:auto");
            contenido.AddAttribute(2, "Orientation", Orientation.Horizontal);
            contenido.AddAttribute(3, "Gap", "0");
            contenido.AddAttribute(4, "Wrap", FlexWrap.Wrap);
            contenido.AddAttribute(5, "Visible", seguroVida);
            contenido.AddAttribute(6, "AlignItems", AlignItems.Start);
            contenido.AddAttribute(7, "ChildContent", (RenderFragment)(renglon =>
            {
                renglon.OpenComponent<RadzenText>(0);
                renglon.AddAttribute(1, "TextStyle", TextStyle.Body2);
                renglon.AddAttribute(2, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Seguro de Vida: \u00A0")));
                renglon.CloseComponent();

                renglon.OpenComponent<RadzenText>(3);
                renglon.AddAttribute(4, "Value", "true");
                renglon.AddAttribute(5, "TextStyle", TextStyle.Body2);
                renglon.AddAttribute(6, "Style", "color: blueviolet; text-wrap: balance;");
                renglon.AddAttribute(7, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Sí")));
                renglon.CloseComponent();
            }));
            contenido.CloseComponent();
            contenido.CloseRegion();

            // With a null value this line shows only its label, because the value text renders as
            // empty.
            AgregaDato(contenido, 5, "Caja: \u00A0", null, "blueviolet");
        });

        private RenderFragment PlantillaDatos(DatosActivacionAdminDto data) => builder => AgregaPila(builder, contenido =>
        {
            AgregaDato(contenido, 0, "Cuenta: \u00A0", data.CuentaNombre, "blueviolet");
            AgregaDato(contenido, 1, "Tipo Contrato: \u00A0", data.TipoContrato, "blueviolet");
            AgregaDato(contenido, 2, "Tipo Nómina: \u00A0", data.TipoNomina, "black");
            AgregaDato(contenido, 3, "Región: \u00A0", data.Region, "black");
            AgregaDato(contenido, 4, "Estado: \u00A0", data.Estado, "black");
            AgregaDato(contenido, 5, "Localidad: \u00A0", data.Localidad, "black");
        });

        /// <summary>
        /// Builds four buttons stacked vertically. Each closure captures this row's data, so every
        /// handler acts on the clicked row.
        /// </summary>
        private RenderFragment PlantillaAcciones(DatosActivacionAdminDto data) => builder =>
        {
            builder.OpenComponent<RadzenStack>(0);
            builder.AddAttribute(1, "AlignItems", AlignItems.Center);
            builder.AddAttribute(2, "Orientation", Orientation.Vertical);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(botones =>
            {
                AgregaBoton(botones, 0, ButtonStyle.Warning, "content_paste_search", "Ver Descriptiva", () => formDescriptiva(data));
                AgregaBoton(botones, 1, ButtonStyle.Warning, "plagiarism", "Ver Observaciones", () => formObservaciones(data));
                AgregaBoton(botones, 2, ButtonStyle.Success, "done", "Autoriza Puesto", () => autorizaPuesto(data));
                AgregaBoton(botones, 3, ButtonStyle.Danger, "cancel", "Rechaza Puesto", () => RechazaPuesto(data));
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Places the caller's fragment inside a vertical, zero-gap stack aligned to the start.
        /// </summary>
        private static void AgregaPila(RenderTreeBuilder builder, RenderFragment contenido)
        {
            builder.OpenComponent<RadzenStack>(0);
            builder.AddAttribute(1, "Gap", "0");
            builder.AddAttribute(2, "AlignItems", AlignItems.Start);
            builder.AddAttribute(3, "Orientation", Orientation.Vertical);
            builder.AddAttribute(4, "ChildContent", contenido);
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders one horizontal label-value line inside its own region, so callers pass distinct
        /// sequences 0, 1, 2 while the inner numbering repeats. valor is typed object and rendered
        /// through ToString, so dates and numbers appear in their default text form, and null
        /// renders as empty.
        /// </summary>
        private static void AgregaDato(RenderTreeBuilder builder, int sequence, string etiqueta, object valor, string color, bool visible = true)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<RadzenStack>(0);
            builder.AddAttribute(1, "Style", "width:auto");
            builder.AddAttribute(2, "Orientation", Orientation.Horizontal);
            builder.AddAttribute(3, "Gap", "0");
            builder.AddAttribute(4, "Visible", visible);
            builder.AddAttribute(5, "Wrap", FlexWrap.Wrap);
            builder.AddAttribute(6, "AlignItems", AlignItems.Start);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(renglon =>
            {
                renglon.OpenComponent<RadzenText>(0);
                renglon.AddAttribute(1, "TextStyle", TextStyle.Body2);
                renglon.AddAttribute(2, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, etiqueta)));
                renglon.CloseComponent();

                renglon.OpenComponent<RadzenText>(3);
                renglon.AddAttribute(4, "TextStyle", TextStyle.Body2);
                renglon.AddAttribute(5, "Style", $"color: {color}; text-wrap: balance;");
                renglon.AddAttribute(6, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, valor)));
                renglon.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds one button that shows a tooltip with the ayuda text on hover and runs accion on
        /// click. Both callbacks are created with this page as the receiver, so the page re-renders
        /// after each handler runs.
        /// </summary>
        private void AgregaBoton(RenderTreeBuilder builder, int sequence, ButtonStyle estilo, string icono, string ayuda, Action accion)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<RadzenButton>(0);
            builder.AddAttribute(1, "ButtonStyle", estilo);
            builder.AddAttribute(2, "Icon", icono);
            builder.AddAttribute(3, "Disabled", false);
            builder.AddAttribute(4, "Variant", Variant.Flat);
            builder.AddAttribute(5, "Shade", Shade.Default);
            builder.AddAttribute(6, "Size", ButtonSize.Large);
            builder.AddAttribute(7, "class", "my-1 ms-1");
            builder.AddAttribute(8, "MouseEnter", EventCallback.Factory.Create<ElementReference>(this, args => ShowTooltip(args, new TooltipOptions
            {
                Text = ayuda,
                Style = "background: rgb(105, 102, 219); color: rgb(255,255,255)",
                Position = TooltipPosition.Bottom
            })));
            builder.AddAttribute(9, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, args => accion()));
            // Stops the click from bubbling to enclosing elements, such as the grid row that
            // contains the button.
            builder.AddEventStopPropagationAttribute(10, "onclick", true);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Backing list shared by the grid's Data and by the handlers that remove rows. Because the
        /// grid holds this same instance, changes only show after StateHasChanged and Reload.
        /// </summary>
        List<DatosActivacionAdminDto> listDatos = new List<DatosActivacionAdminDto>();
        AutorizaAdminDto nuevaautorizacion = new AutorizaAdminDto();
        /// <summary>
        /// Page sizes offered in the grid's pager.
        /// </summary>
        IEnumerable<int> pageSizeOptions = new int[] { 10, 25, 50 };
        bool showPagerSummary = true;
        /// <summary>
        /// The grid fills the placeholders with the current page, the page count and the total
        /// record count.
        /// </summary>
        string pagingSummaryFormat = "Mostrando página {0} de {1} <b>(total {2} registros)</b>";
        /// <summary>
        /// Null until the grid first renders and the reference capture assigns it.
        /// </summary>
        RadzenDataGrid<DatosActivacionAdminDto> dataActivacion;
        /// <summary>
        /// Index 0 gates the payroll view and index 1 gates the DG view. setPermisosPage replaces
        /// this with a two-element array for roles 1, 5 and 6; for any other role this all-false
        /// initial array remains.
        /// </summary>
        bool[] permisosAutorizaciones = new bool[13];

        /// <summary>
        /// Written per row in PlantillaPuesto and read right away for that row's life-insurance
        /// line.
        /// </summary>
        bool seguroVida;

        /// <summary>
        /// Set once in OnInitializedAsync from the role id. These flags then choose which dates
        /// autorizaPuesto stamps and whether PlantillaCreador shows the payroll date line.
        /// </summary>
        bool IsNomina = false;
        bool IsDG = false;
    }

}
