/*
 * Lists candidates the server returns for one vacancy, lets the user filter them by RFC, pick one,
 * confirm, and post the assignment from inside a Radzen dialog. On first load
 * `getPersonal4Vacante` fills `personal4Vacante` and keeps the same list in `personalAltas`, which
 * later text filters start from. Picking a card stores the person in `personalSelected` and sets
 * `isPersonSelected`, which hides the list and shows a confirmation alert. Confirmar runs
 * `saveAssign`, which copies the person's fields onto the `vacante4Cubrir` parameter, sends it
 * with `Usr.Token`, and closes the dialog with the saved record on success. HTTP errors and
 * exceptions in either server call close the dialog with a null result, and a 401 also sends the
 * user to the login page.
 */
using ControlRH.Client.Services;
using ControlRH.Shared.Dto;
using ControlRH.Shared.LoginDtos;
using ControlRH.Shared.Roles;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.IdentityModel.Tokens;
using System.Linq.Expressions;
using System.Net;
using Newtonsoft.Json;
using Radzen;
using Radzen.Blazor;
using ControlRH.Shared.Tools;

namespace ControlRH.Client.Components
{
    public class FormatoAsignarVacante : ComponentBase
    {
        [Inject]
        private NotificationService _NotificationService { get; set; }
        [Inject]
        private IServiceActivaciones _ServiceActivaciones { get; set; }

        [Inject]
        IServicePuestoActivacion _ServicePuestoActivacion { get; set; }

        [Inject]
        private NavigationManager NavManager { get; set; }

        [Inject]
        private DialogService _DialogService { get; set; }

        /// <summary>
        /// Only its `Token` is read here, and it is passed to both service calls.
        /// </summary>
        [Parameter]
        public UsuarioPODto Usr { get; set; }
        /// <summary>
        /// The vacancy to fill: sent to fetch candidates, then overwritten field by field in
        /// `saveAssign`, then replaced by the server's returned copy, which becomes the dialog
        /// result.
        /// </summary>
        [Parameter]
        public PuestoActivacionDto vacante4Cubrir { get; set; }

        /// <summary>
        /// Starts true so the first render shows only the loader. `saveAssign` sets it again and
        /// never clears it, because every path through that method ends by closing the dialog.
        /// </summary>
        private bool isLoading = true;
        /// <summary>
        /// The list the data list shows. Filtering swaps in a new list and never edits this one in
        /// place.
        /// </summary>
        private List<AltumDto> personal4Vacante = new List<AltumDto>();
        /// <summary>
        /// The last full list from the server, kept so a filter can start again from all candidates
        /// rather than from the last filtered result.
        /// </summary>
        private List<AltumDto> personalAltas = new List<AltumDto>();
        /// <summary>
        /// Starts as an empty object so the confirmation and manual-entry bindings can read its
        /// fields before anything is picked. After a card is picked it refers to that very list
        /// item.
        /// </summary>
        private AltumDto personalSelected = new AltumDto();

        /// <summary>
        /// Given to the search box as its `Value`. `searchPerson` reads the event value directly
        /// and does not write this field.
        /// </summary>
        private string searchString = string.Empty;
        private string rfcSelected;
        /// <summary>
        /// Switches between the candidate list (shown while false) and the confirmation alert
        /// (shown while true).
        /// </summary>
        private bool isPersonSelected = false;
        /// <summary>
        /// Set when the server answers with `Success` false. Nothing in this component clears it,
        /// so the search box stays disabled until the dialog is reopened.
        /// </summary>
        private bool disableSearch = false;
        /// <summary>
        /// Shows the manual-entry alert and hides the "Asignar Manualmente" toggle. It is flipped
        /// by `setPersonal2ConfirmManually` and by both toggle buttons' `ValueChanged`.
        /// </summary>
        private bool manuallyAssign = false;
        protected override async Task OnInitializedAsync()
        {
            isLoading = true;
            // Blazor renders the loader when this await yields and renders again after the method
            // returns. If the load fails, the list stays the empty list set at construction.
            await getPersonal4Vacante(vacante4Cubrir);
            // With searchString still empty, Contains("") is true for every row, so this keeps the
            // whole list. A row whose Rfc is null is matched as empty text.
            personal4Vacante = personal4Vacante.Where(p =>
                                    (p.Rfc ?? string.Empty).Contains(searchString)).ToList();
            // Clearing the flag here lets the render that follows completion show the search box
            // and list instead of the loader.
            isLoading = false;
        }

        /// <summary>
        /// Runs on every keystroke through the text box's `oninput`, receiving
        /// `ChangeEventArgs.Value`. `string.Contains` here is an ordinal, case-sensitive substring
        /// test. For example, with RFCs "ABC1", "XAB2" and null, typing "AB" keeps the first two,
        /// while "ab" keeps none.
        /// </summary>
        private async Task searchPerson(object _value)
        {
            // A cleared box does not restore `personalAltas`. It falls through to a new server
            // fetch, so each time the box is emptied there is a round trip.
            if (!_value.ToString().IsNullOrEmpty())
            {
                // This narrows the last list fetched from the server, so deleting back from "ABC"
                // to "AB" shows the "AB" matches again. A fully empty box reloads the list below.
                personal4Vacante = personalAltas.Select(p => p).Where(p => (p.Rfc ?? string.Empty).Contains(_value.ToString())).ToList();
                return;
            }
            // When this task finishes, the `EventCallback` that invoked it triggers a re-render,
            // so the reloaded list shows without an explicit `StateHasChanged`.
            await getPersonal4Vacante(vacante4Cubrir);
            
        }
        /// <summary>
        /// Has three outcomes: on success both lists are replaced; on a server-side refusal the
        /// dialog stays open with search disabled; on an HTTP error or exception the dialog closes
        /// with null.
        /// </summary>
        private async Task getPersonal4Vacante(PuestoActivacionDto _vacante4Cubrir)
        {
            try
            {
                Response _Response = null;
                HttpResponseMessage _httpResponse = await _ServicePuestoActivacion.getPersonalFromAltasService(Usr.Token, _vacante4Cubrir);

                if (_httpResponse.IsSuccessStatusCode)
                {
                    // The body is an envelope with `Success`, `Message` and `Data`. `Data` is
                    // turned back into text and parsed a second time as the candidate list.
                    _Response = JsonConvert.DeserializeObject<Response>(await _httpResponse.Content.ReadAsStringAsync());

                    if (_Response.Success)
                    {
                        personal4Vacante = JsonConvert.DeserializeObject<List<AltumDto>>(_Response.Data.ToString());
                        // Both fields now point to the same list. `searchPerson` only builds new
                        // lists from it, so `personalAltas` keeps the full result.
                        personalAltas = personal4Vacante;
                        // `InvokeAsync` runs the re-render on the renderer's context. This method
                        // is awaited from both initialization and the input handler.
                        await InvokeAsync(StateHasChanged);
                    }
                    else
                    {
                        _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Warning, Summary = "Atención: ", Detail = _Response.Message });
                        // The warning shows the server's message. The current list is left as it
                        // was, and only the search box is locked.
                        disableSearch = true;
                    }
                }
                else if (_httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                    // The dialog is closed before navigating, so it does not stay open over the
                    // login page. The two false arguments mean no full page reload and a new
                    // history entry rather than a replaced one.
                    _DialogService.Close(null);
                    NavManager.NavigateTo("/Login", false, false);
                }
                else
                {
                    // Any other non-success status is shown by its enum name and reason phrase,
                    // for example "NotFound" and "Not Found".
                    _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = _httpResponse.StatusCode.ToString(), Detail = _httpResponse.ReasonPhrase });
                    _DialogService.Close(null);
                }
            }
            catch (Exception ex)
            {
                // Covers transport failures, JSON that does not parse, and a null envelope. The
                // exception's source and message are shown before the dialog closes.
                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: " + ex.Source, Detail = ex.Message });
                _DialogService.Close(null);
            }
        }

        /// <summary>
        /// Keeps a reference to the clicked row itself, not a copy, so later writes in `saveAssign`
        /// (such as a null `Empleado` becoming 0) land on that row too.
        /// </summary>
        private async Task setPersonal2Confirm(AltumDto _person2Assign)
        {
            personalSelected = _person2Assign;
            isPersonSelected = true;
        }
        /// <summary>
        /// Called from the Asignar button in the manual-entry alert. There `manuallyAssign` is
        /// true, so the toggle below hides that alert while `isPersonSelected` brings up the
        /// confirmation alert with the typed values.
        /// </summary>
        private async Task setPersonal2ConfirmManually()
        {
            personalSelected = personalSelected;
            isPersonSelected = true;
            manuallyAssign = !manuallyAssign;
        }

        /// <summary>
        /// A new empty object replaces the selection instead of clearing its fields, so a row
        /// picked from the list is left untouched. Clearing `isPersonSelected` brings the list
        /// back.
        /// </summary>
        private async Task cancelarSelected()
        {
            personalSelected = new AltumDto();
            rfcSelected = string.Empty; isPersonSelected = false;
        }

        /// <summary>
        /// Copies the chosen person onto the vacancy, marks the vacancy as assigned, and posts it.
        /// Every branch ends by closing the dialog: with the saved vacancy on success and with null
        /// otherwise.
        /// </summary>
        private async Task saveAssign()
        {
            isLoading = true;
            try
            {
                // A missing employee number is stored as 0 before copying, for example for a
                // person typed in by hand. This also writes 0 into the picked list row.
                if (!personalSelected.Empleado.HasValue)
                {
                    personalSelected.Empleado = 0;
                }
                vacante4Cubrir.NoEmpleado = personalSelected.Empleado;
                vacante4Cubrir.NombresPersonal = personalSelected.Nombre;
                vacante4Cubrir.ApaternoPersonal = personalSelected.Paterno;
                vacante4Cubrir.AmaternoPersonal = personalSelected.Materno;
                vacante4Cubrir.FechaNacimientoPersonal = personalSelected.Fecha_Nacimiento;
                // String concatenation treats null as empty, so a null street with number "12"
                // gives " 12", and both null give a single space.
                vacante4Cubrir.DomicilioPersonal = personalSelected.Calle + " " + personalSelected.Numero_Calle;
                // This `IsNullOrEmpty` is the `Microsoft.IdentityModel.Tokens` string extension.
                // Whitespace such as "  " passes it, trims to "", and `Convert.ToInt32("")` then
                // throws a FormatException.
                if (!personalSelected.Codigo_Postal.IsNullOrEmpty())
                {
                    // Convert.ToInt32 throws FormatException on any non-digit content after trimming,
                    // for example "06 700". The catch below then shows it and closes the dialog
                    // without saving.
                    vacante4Cubrir.CodigoPostal = Convert.ToInt32(personalSelected.Codigo_Postal.Trim());
                }
                else
                {
                    // A null or empty postal code is sent as 0.
                    vacante4Cubrir.CodigoPostal = 0;
                }

                vacante4Cubrir.CveImssPesonal = personalSelected.Cedula_Imss;
                vacante4Cubrir.Rfcpersonal = personalSelected.Rfc;
                vacante4Cubrir.Telefono = personalSelected.Telefono_Propio;
                vacante4Cubrir.Telefono2 = personalSelected.Telefono_Recado;
                vacante4Cubrir.TotalHijos = personalSelected.Numero_De_Hijos;
                // The flag depends only on whether the text is present, so any non-empty value,
                // even "0", sends true.
                vacante4Cubrir.CreditoInfonavit = !personalSelected.Credito_Infonavit.IsNullOrEmpty();
                vacante4Cubrir.Email = personalSelected.Email;
                // The status is sent as the enum's integer value, and its timestamp is taken from
                // the client's local clock.
                vacante4Cubrir.IdCatEstatusPuestoActivacion = (int)PuestoActivacionEstatus.Asignado;
                vacante4Cubrir.FechaEstatus = DateTime.Now;
                Response _Response = null;
                HttpResponseMessage _httpResponse = await _ServicePuestoActivacion.assignPersonalService(Usr.Token,  vacante4Cubrir);

                if (_httpResponse.IsSuccessStatusCode)
                {
                    _Response = JsonConvert.DeserializeObject<Response>(await _httpResponse.Content.ReadAsStringAsync());

                    if (_Response.Success)
                    {
                        // The server's copy replaces the parameter and is passed to `Close`, so
                        // the dialog's opener receives the record as saved. It receives null on
                        // every failure path, which lets it tell the two apart.
                        vacante4Cubrir = JsonConvert.DeserializeObject<PuestoActivacionDto>(_Response.Data.ToString());
                        _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Success, Summary = "Exito: ", Detail = _Response.Message });
                        _DialogService.Close(vacante4Cubrir);
                        await InvokeAsync(StateHasChanged);
                    }
                    else
                    {
                        // Unlike the load path, a refusal here closes the dialog instead of
                        // keeping it open.
                        _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = _Response.Message });

                        _DialogService.Close(null);
                    }
                }
                else if (_httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                    _DialogService.Close(null);
                    NavManager.NavigateTo("/Login", false, false);
                }
                else
                {
                    _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = _httpResponse.StatusCode.ToString(), Detail = _httpResponse.ReasonPhrase });
                    _DialogService.Close(null);
                }
            }
            catch (Exception ex)
            {
                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: " + ex.Source, Detail = ex.Message });
                _DialogService.Close(null);
            }
        }
        private async Task manualAssign()
        {

        }

        /// <summary>
        /// Builds the render tree by hand. Each sequence number is a fixed constant tied to its
        /// position, and Blazor's diff matches nodes by them, so they must stay unique and must not
        /// be computed at run time. While loading, only the loader is emitted. Otherwise the search
        /// box, list, toggle and both alerts are emitted on every render and shown or hidden
        /// through their `Visible` parameters.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The early return means none of the controls below exist while loading, so nothing
            // can be clicked during a fetch or a save.
            if (isLoading)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "puff-in-center rz-p-4");
                builder.AddAttribute(2, "b-ttgfruvras");
                builder.OpenComponent<Loader>(3);
                builder.CloseComponent();
                builder.CloseElement();
                return;
            }

            builder.OpenComponent<RadzenTextBox>(4);
            builder.AddAttribute(5, "id", "search");
            builder.AddAttribute(6, "Placeholder", "Buscar por RFC..");
            builder.AddAttribute(7, "Disabled", disableSearch);
            builder.AddAttribute(8, "Style", "width:100%;");
            // `oninput` fires on each keystroke rather than on blur. The lambda returns
            // `searchPerson`'s task, so the callback awaits it before re-rendering.
            builder.AddAttribute(9, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, args => searchPerson(args.Value)));
            builder.AddAttribute(10, "Value", searchString);
            builder.CloseComponent();
            builder.AddMarkupContent(11, "\r\n    ");

            builder.OpenComponent<RadzenDataList<AltumDto>>(12);
            builder.AddAttribute(13, "AllowVirtualization", false);
            builder.AddAttribute(14, "Style", "");
            builder.AddAttribute(15, "WrapItems", true);
            builder.AddAttribute(16, "AllowPaging", true);
            // A new list assigned by filtering or reloading is picked up on the next render. With
            // `PageSize` 5, 12 candidates show as pages of 5, 5 and 2.
            builder.AddAttribute(17, "Data", personal4Vacante);
            builder.AddAttribute(18, "PageSize", 5);
            builder.AddAttribute(19, "PagerHorizontalAlign", HorizontalAlign.Center);
            builder.AddAttribute(20, "ShowPagingSummary", true);
            // Hidden while the confirmation alert is shown, so a second person cannot be picked
            // over a pending confirmation.
            builder.AddAttribute(21, "Visible", !isPersonSelected);
            // The template runs once per row. Each card's lambdas capture that row's `altumDto`,
            // so every Asignar button passes its own person.
            builder.AddAttribute(22, "Template", (RenderFragment<AltumDto>)(altumDto => card =>
            {
                card.OpenComponent<RadzenCard>(23);
                card.AddAttribute(24, "Style", "width: 100%; padding: 0;");
                card.AddAttribute(25, "ChildContent", (RenderFragment)(cardContent =>
                {
                    cardContent.OpenComponent<RadzenRow>(26);
                    cardContent.AddAttribute(27, "Gap", "0");
                    cardContent.AddAttribute(28, "ChildContent", (RenderFragment)(row =>
                    {
                        row.OpenComponent<RadzenColumn>(29);
                        row.AddAttribute(30, "Class", "rz-p-4");
                        row.AddAttribute(31, "ChildContent", (RenderFragment)(column =>
                        {
                            column.OpenComponent<RadzenText>(32);
                            column.AddAttribute(33, "TextStyle", TextStyle.Body1);
                            column.AddAttribute(34, "TagName", TagName.H5);
                            column.AddAttribute(35, "class", "rz-color-secondary");
                            column.AddAttribute(36, "ChildContent", (RenderFragment)(text => text.AddContent(37, "No Empleado:")));
                            column.CloseComponent();
                            column.AddMarkupContent(38, "\r\n                                    ");
                            column.OpenComponent<RadzenText>(39);
                            column.AddAttribute(40, "TextStyle", TextStyle.Body1);
                            column.AddAttribute(41, "TagName", TagName.H5);
                            column.AddAttribute(42, "class", "rz-color-secondary");
                            column.AddAttribute(43, "ChildContent", (RenderFragment)(text => text.AddContent(44, altumDto.Empleado)));
                            column.CloseComponent();
                        }));
                        row.CloseComponent();
                        row.AddMarkupContent(45, "\r\n                                ");

                        row.OpenComponent<RadzenColumn>(46);
                        row.AddAttribute(47, "Class", "rz-p-4");
                        row.AddAttribute(48, "ChildContent", (RenderFragment)(column =>
                        {
                            column.OpenComponent<RadzenRow>(49);
                            column.AddAttribute(50, "Gap", "0");
                            column.AddAttribute(51, "ChildContent", (RenderFragment)(innerRow =>
                            {
                                innerRow.OpenComponent<RadzenColumn>(52);
                                innerRow.AddAttribute(53, "ChildContent", (RenderFragment)(innerColumn =>
                                {
                                    innerColumn.OpenComponent<RadzenText>(54);
                                    innerColumn.AddAttribute(55, "TextStyle", TextStyle.Body1);
                                    innerColumn.AddAttribute(56, "TagName", TagName.H5);
                                    innerColumn.AddAttribute(57, "Class", "rz-mb-0");
                                    innerColumn.AddAttribute(58, "ChildContent", (RenderFragment)(text => text.AddContent(59, "Nombre Completo:")));
                                    innerColumn.CloseComponent();
                                }));
                                innerRow.CloseComponent();
                            }));
                            column.CloseComponent();
                            column.AddMarkupContent(60, "\r\n                                    ");
                            column.OpenComponent<RadzenRow>(61);
                            column.AddAttribute(62, "Gap", "0");
                            column.AddAttribute(63, "ChildContent", (RenderFragment)(innerRow =>
                            {
                                innerRow.OpenComponent<RadzenText>(64);
                                innerRow.AddAttribute(65, "TextStyle", TextStyle.Body1);
                                // Null name parts become empty text, which leaves extra spaces
                                // between the parts that are present.
                                innerRow.AddAttribute(66, "ChildContent", (RenderFragment)(text => text.AddContent(67, altumDto.Nombre + " " + altumDto.Paterno + " " + altumDto.Materno)));
                                innerRow.CloseComponent();
                            }));
                            column.CloseComponent();
                        }));
                        row.CloseComponent();
                        row.AddMarkupContent(68, "\r\n                                ");

                        row.OpenComponent<RadzenColumn>(69);
                        row.AddAttribute(70, "Class", "rz-p-4");
                        row.AddAttribute(71, "ChildContent", (RenderFragment)(column =>
                        {
                            column.OpenComponent<RadzenButton>(72);
                            column.AddAttribute(73, "Icon", "how_to_reg");
                            column.AddAttribute(74, "Text", "Asignar");
                            column.AddAttribute(75, "Style", "width:10rem;");
                            column.AddAttribute(76, "ButtonStyle", ButtonStyle.Info);
                            column.AddAttribute(77, "Disabled", false);
                            column.AddAttribute(78, "Variant", Variant.Flat);
                            column.AddAttribute(79, "Shade", Shade.Lighter);
                            column.AddAttribute(80, "Size", ButtonSize.Medium);
                            column.AddAttribute(81, "class", "my-1 ms-1");
                            // Picks this card's person and switches the view to the confirmation
                            // alert.
                            column.AddAttribute(82, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, args => setPersonal2Confirm(altumDto)));
                            // Stops the click from bubbling to the enclosing list item and card
                            // elements.
                            column.AddEventStopPropagationAttribute(83, "onclick", true);
                            column.CloseComponent();
                        }));
                        row.CloseComponent();
                    }));
                    cardContent.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(84, "\r\n    ");

            // Shown only while the manual-entry alert is hidden.
            builder.OpenComponent<RadzenToggleButton>(85);
            builder.AddAttribute(86, "Shade", Shade.Lighter);
            builder.AddAttribute(87, "Text", "Asignar Manualmente");
            builder.AddAttribute(88, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, manualAssign));
            builder.AddAttribute(89, "Visible", !manuallyAssign);
            builder.AddAttribute(90, "Disabled", true);
            builder.AddAttribute(91, "ButtonStyle", ButtonStyle.Primary);
            builder.AddAttribute(92, "Size", ButtonSize.Small);
            builder.AddAttribute(93, "Style", "width:10rem;");
            builder.AddAttribute(94, "Icon", "add");
            builder.AddAttribute(95, "Value", manuallyAssign);
            builder.AddAttribute(96, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => manuallyAssign = value));
            // `Value`, `ValueChanged` and `ValueExpression` together form the `@bind-Value` set
            // that Radzen inputs expect. The expression identifies the bound field.
            builder.AddAttribute(97, "ValueExpression", (Expression<Func<bool>>)(() => manuallyAssign));
            builder.CloseComponent();

            // Reads `personalSelected` at render time, so it shows either the picked row or the
            // values typed in the manual-entry alert. Cancelar goes back to the list, and
            // Confirmar saves.
            builder.OpenComponent<RadzenAlert>(98);
            builder.AddAttribute(99, "AllowClose", false);
            builder.AddAttribute(100, "ShowIcon", false);
            builder.AddAttribute(101, "Visible", isPersonSelected);
            builder.AddAttribute(102, "AlertStyle", AlertStyle.Dark);
            builder.AddAttribute(103, "Size", AlertSize.Small);
            builder.AddAttribute(104, "Variant", Variant.Filled);
            builder.AddAttribute(105, "ChildContent", (RenderFragment)(alert =>
            {
                alert.OpenComponent<RadzenText>(106);
                alert.AddAttribute(107, "TextStyle", TextStyle.H6);
                alert.AddAttribute(108, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(109, "<strong b-ttgfruvras>Favor de confirmar la asignación de: </strong>")));
                alert.CloseComponent();
                alert.AddMarkupContent(110, "\r\n            ");
                alert.OpenComponent<RadzenText>(111);
                alert.AddAttribute(112, "TextStyle", TextStyle.Body2);
                alert.AddAttribute(113, "ChildContent", (RenderFragment)(text =>
                {
                    text.AddMarkupContent(114, "<strong b-ttgfruvras>No Empleado: </strong> ");
                    // Rendered on each pass, so edits made through the manual text boxes appear
                    // here without extra state.
                    text.AddContent(115, personalSelected.Empleado);
                }));
                alert.CloseComponent();
                alert.AddMarkupContent(116, "\r\n            ");
                alert.OpenComponent<RadzenText>(117);
                alert.AddAttribute(118, "TextStyle", TextStyle.Body2);
                alert.AddAttribute(119, "ChildContent", (RenderFragment)(text =>
                {
                    text.AddMarkupContent(120, "<strong b-ttgfruvras>Nombre Completo: </strong> ");
                    text.AddContent(121, personalSelected.Nombre + " " + personalSelected.Paterno + " " + personalSelected.Materno);
                }));
                alert.CloseComponent();
                alert.AddMarkupContent(122, "\r\n            ");
                alert.OpenComponent<RadzenText>(123);
                alert.AddAttribute(124, "TextStyle", TextStyle.Body2);
                alert.AddAttribute(125, "ChildContent", (RenderFragment)(text =>
                {
                    text.AddMarkupContent(126, "<strong b-ttgfruvras>Rfc: </strong> ");
                    text.AddContent(127, personalSelected.Rfc);
                }));
                alert.CloseComponent();
                alert.AddMarkupContent(128, "\r\n            ");
                alert.OpenComponent<RadzenButton>(129);
                alert.AddAttribute(130, "Shade", Shade.Lighter);
                alert.AddAttribute(131, "Text", "Cancelar");
                alert.AddAttribute(132, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, cancelarSelected));
                alert.AddAttribute(133, "ButtonStyle", ButtonStyle.Danger);
                alert.AddAttribute(134, "Size", ButtonSize.Small);
                alert.AddAttribute(135, "Style", "width:10rem;");
                alert.AddAttribute(136, "Icon", "cancel");
                alert.CloseComponent();
                alert.AddMarkupContent(137, "\r\n            ");
                alert.OpenComponent<RadzenButton>(138);
                alert.AddAttribute(139, "Shade", Shade.Lighter);
                alert.AddAttribute(140, "Text", "Confirmar");
                // `saveAssign` sets `isLoading`, so the next render replaces the whole view with
                // the loader until the dialog closes.
                alert.AddAttribute(141, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, saveAssign));
                alert.AddAttribute(142, "ButtonStyle", ButtonStyle.Success);
                alert.AddAttribute(143, "Size", ButtonSize.Small);
                alert.AddAttribute(144, "Style", "width:10rem;");
                alert.AddAttribute(145, "Icon", "save");
                alert.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(146, "\r\n    ");

            // While `manuallyAssign` is true, these text boxes write straight into
            // `personalSelected`. The values persist after the alert is hidden, until
            // `cancelarSelected` replaces the object.
            builder.OpenComponent<RadzenAlert>(147);
            builder.AddAttribute(148, "AllowClose", false);
            builder.AddAttribute(149, "ShowIcon", false);
            builder.AddAttribute(150, "Visible", manuallyAssign);
            builder.AddAttribute(151, "AlertStyle", AlertStyle.Dark);
            builder.AddAttribute(152, "Size", AlertSize.Small);
            builder.AddAttribute(153, "Variant", Variant.Filled);
            builder.AddAttribute(154, "ChildContent", (RenderFragment)(alert =>
            {
                alert.OpenComponent<RadzenStack>(155);
                alert.AddAttribute(156, "Orientation", Orientation.Vertical);
                alert.AddAttribute(157, "Gap", "0.5rem");
                alert.AddAttribute(158, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<RadzenText>(159);
                    stack.AddAttribute(160, "TextStyle", TextStyle.H6);
                    stack.AddAttribute(161, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(162, "<strong b-ttgfruvras>Favor de ingresar manualmente los datos de asignación: </strong>")));
                    stack.CloseComponent();
                    stack.AddMarkupContent(163, "\r\n                ");

                    stack.OpenComponent<RadzenStack>(164);
                    stack.AddAttribute(165, "Orientation", Orientation.Horizontal);
                    stack.AddAttribute(166, "Gap", "1rem");
                    stack.AddAttribute(167, "ChildContent", (RenderFragment)(field =>
                    {
                        field.OpenComponent<RadzenText>(168);
                        field.AddAttribute(169, "TextStyle", TextStyle.Body2);
                        field.AddAttribute(170, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(171, "<strong b-ttgfruvras>Nombre:</strong>")));
                        field.CloseComponent();
                        field.AddMarkupContent(172, "\r\n                    ");
                        field.OpenComponent<RadzenTextBox>(173);
                        field.AddAttribute(174, "Value", personalSelected.Nombre);
                        // Each keystroke's committed value is assigned to the same object that the
                        // confirmation alert and `saveAssign` read.
                        field.AddAttribute(175, "ValueChanged", EventCallback.Factory.Create<string>(this, value => personalSelected.Nombre = value));
                        field.AddAttribute(176, "ValueExpression", (Expression<Func<string>>)(() => personalSelected.Nombre));
                        field.CloseComponent();
                    }));
                    stack.CloseComponent();
                    stack.AddMarkupContent(177, "\r\n                ");

                    stack.OpenComponent<RadzenStack>(178);
                    stack.AddAttribute(179, "Orientation", Orientation.Horizontal);
                    stack.AddAttribute(180, "Gap", "1rem");
                    stack.AddAttribute(181, "ChildContent", (RenderFragment)(field =>
                    {
                        field.OpenComponent<RadzenText>(182);
                        field.AddAttribute(183, "TextStyle", TextStyle.Body2);
                        field.AddAttribute(184, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(185, "<strong b-ttgfruvras>A. Paterno:</strong>")));
                        field.CloseComponent();
                        field.AddMarkupContent(186, "\r\n                    ");
                        field.OpenComponent<RadzenTextBox>(187);
                        field.AddAttribute(188, "Value", personalSelected.Paterno);
                        field.AddAttribute(189, "ValueChanged", EventCallback.Factory.Create<string>(this, value => personalSelected.Paterno = value));
                        field.AddAttribute(190, "ValueExpression", (Expression<Func<string>>)(() => personalSelected.Paterno));
                        field.CloseComponent();
                    }));
                    stack.CloseComponent();
                    stack.AddMarkupContent(191, "\r\n                ");

                    stack.OpenComponent<RadzenStack>(192);
                    stack.AddAttribute(193, "Orientation", Orientation.Horizontal);
                    stack.AddAttribute(194, "Gap", "1rem");
                    stack.AddAttribute(195, "ChildContent", (RenderFragment)(field =>
                    {
                        field.OpenComponent<RadzenText>(196);
                        field.AddAttribute(197, "TextStyle", TextStyle.Body2);
                        field.AddAttribute(198, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(199, "<strong b-ttgfruvras>A. Materno:</strong>")));
                        field.CloseComponent();
                        field.AddMarkupContent(200, "\r\n                    ");
                        field.OpenComponent<RadzenTextBox>(201);
                        field.AddAttribute(202, "Value", personalSelected.Materno);
                        field.AddAttribute(203, "ValueChanged", EventCallback.Factory.Create<string>(this, value => personalSelected.Materno = value));
                        field.AddAttribute(204, "ValueExpression", (Expression<Func<string>>)(() => personalSelected.Materno));
                        field.CloseComponent();
                    }));
                    stack.CloseComponent();
                    stack.AddMarkupContent(205, "\r\n                ");

                    stack.OpenComponent<RadzenStack>(206);
                    stack.AddAttribute(207, "Orientation", Orientation.Horizontal);
                    stack.AddAttribute(208, "Gap", "1rem");
                    stack.AddAttribute(209, "ChildContent", (RenderFragment)(field =>
                    {
                        field.OpenComponent<RadzenText>(210);
                        field.AddAttribute(211, "TextStyle", TextStyle.Body2);
                        field.AddAttribute(212, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(213, "<strong b-ttgfruvras>Rfc: </strong>")));
                        field.CloseComponent();
                        field.AddMarkupContent(214, "\r\n                    ");
                        field.OpenComponent<RadzenTextBox>(215);
                        field.AddAttribute(216, "Value", personalSelected.Rfc);
                        field.AddAttribute(217, "ValueChanged", EventCallback.Factory.Create<string>(this, value => personalSelected.Rfc = value));
                        field.AddAttribute(218, "ValueExpression", (Expression<Func<string>>)(() => personalSelected.Rfc));
                        field.CloseComponent();
                    }));
                    stack.CloseComponent();
                    stack.AddMarkupContent(219, "\r\n                ");

                    stack.OpenComponent<RadzenStack>(220);
                    stack.AddAttribute(221, "Orientation", Orientation.Horizontal);
                    stack.AddAttribute(222, "Gap", "1rem");
                    stack.AddAttribute(223, "ChildContent", (RenderFragment)(buttons =>
                    {
                        buttons.OpenComponent<RadzenToggleButton>(224);
                        buttons.AddAttribute(225, "Icon", "cancel");
                        buttons.AddAttribute(226, "Text", "Cancelar");
                        buttons.AddAttribute(227, "Style", "width:10rem; background-color:#f44336; color:antiquewhite;");
                        buttons.AddAttribute(228, "ButtonStyle", ButtonStyle.Danger);
                        buttons.AddAttribute(229, "Variant", Variant.Flat);
                        buttons.AddAttribute(230, "Shade", Shade.Lighter);
                        buttons.AddEventStopPropagationAttribute(231, "onclick", true);
                        buttons.AddAttribute(232, "Size", ButtonSize.Small);
                        buttons.AddAttribute(233, "class", "my-1 ms-1");
                        // Bound to `manuallyAssign`. Clicking it while the alert is open flips the
                        // value to false and hides the alert, and the typed values are kept.
                        buttons.AddAttribute(234, "Value", manuallyAssign);
                        buttons.AddAttribute(235, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => manuallyAssign = value));
                        buttons.AddAttribute(236, "ValueExpression", (Expression<Func<bool>>)(() => manuallyAssign));
                        buttons.CloseComponent();
                        buttons.AddMarkupContent(237, "\r\n                    ");
                        buttons.OpenComponent<RadzenButton>(238);
                        buttons.AddAttribute(239, "Icon", "how_to_reg");
                        buttons.AddAttribute(240, "Text", "Asignar");
                        buttons.AddAttribute(241, "Style", "width:10rem; background-color:#2196f3;color:antiquewhite;");
                        buttons.AddAttribute(242, "ButtonStyle", ButtonStyle.Info);
                        buttons.AddAttribute(243, "Disabled", false);
                        buttons.AddAttribute(244, "Variant", Variant.Flat);
                        buttons.AddAttribute(245, "Shade", Shade.Lighter);
                        buttons.AddAttribute(246, "Size", ButtonSize.Small);
                        buttons.AddAttribute(247, "class", "my-1 ms-1");
                        // Moves from manual entry to confirmation, using whatever has been typed
                        // into `personalSelected`.
                        buttons.AddAttribute(248, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, args => setPersonal2ConfirmManually()));
                        buttons.AddEventStopPropagationAttribute(249, "onclick", true);
                        buttons.CloseComponent();
                    }));
                    stack.CloseComponent();
                }));
                alert.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
