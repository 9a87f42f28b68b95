/*
 * Renders the exit-survey link page as a hand-built render tree, driven by the signed-in user's
 * stored session. On initialization the user record is read from browser local storage. Its role
 * fills a permission array, and three link lists (active, used and expired) are fetched with the
 * user's token. A missing or unreadable user sends the browser to the login page. BuildRenderTree
 * shows a loader until that user exists, then a header and a card whose buttons, tabs and row
 * actions are each gated by one permission slot. Row actions and the search tab call the survey
 * service, replace the bound lists and report outcomes through notifications.
 */
using Blazored.LocalStorage;
using ControlRH.Client.Components;
using ControlRH.Client.Services;
using ControlRH.Client.Shared;
using ControlRH.Shared.Dto;
using ControlRH.Shared.LoginDtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;
using Radzen;
using Radzen.Blazor;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Text;
using System.Timers;

namespace ControlRH.Client.Pages.LinkEncuesta
{
    [Layout(typeof(NewMainLayout))]
    [Route("/GridLinkEncuestaSalida")]
    public class GridLinkEncuestaSalida : ComponentBase
    {
        /// <summary>
        /// Supplied by the enclosing layout, which must cascade itself; OnInitializedAsync writes
        /// the header title through it before anything else, so a null value would fail on the
        /// first line of initialization.
        /// </summary>
        [CascadingParameter] public NewMainLayout Layout { get; set; }
        [Inject] IServiceEncuestaSalida serviceEncuestaSalida { get; set; }
        [Inject] private NotificationService NotificationService { get; set; }
        [Inject] private DialogService DialogService { get; set; }
        [Inject] private NavigationManager NavManager { get; set; }
        [Inject] private ILocalStorageService localStorage { get; set; }
        [Inject] TooltipService tooltipService { get; set; }
        /// <summary>
        /// Shared by GeneraLink and muestraLink: each replaces it with the object the service
        /// returns, so after either call it holds the last link inserted or looked up.
        /// </summary>
        private LinkEncuestaSalidumDto LinkDto = new LinkEncuestaSalidumDto();
        private FormatoBajaSmallDto DatosBajaDto = new FormatoBajaSmallDto();
        private System.Timers.Timer sessionTimer;
        private DateTime SessionExpDateTime;
        /// <summary>
        /// Stays null until OnInitializedAsync reads a user from local storage; BuildRenderTree
        /// checks it to decide between the loader and the page, and every service call reads its
        /// Token.
        /// </summary>
        private UsuarioPODto Usr;
        /// <summary>
        /// Starts as thirteen false slots, so a role matched by no entry in setPermisosPage keeps
        /// all checked slots false. The matching roles replace it with a four-slot array, and the
        /// render code reads only slots 0 to 3: 0 create button, 1 tabs, 2 edit, 3 renew validity.
        /// </summary>
        private bool[] permisosLinkEncuestaSalida = new bool[13];
        /// <summary>
        /// Bound to the search text box and parsed as an integer only when Buscar is pressed, so it
        /// can hold any text, or null before the user types.
        /// </summary>
        private string numEmpleado;
        private bool datos;
        private int Opc;
        private int numero;
        private TabPosition tabPosition;
        private RadzenDataGrid<GridLinkEncuestaSalidaDto> dataGridActivos;
        private RadzenDataGrid<GridLinkEncuestaSalidaDto> dataGridUsados;
        private RadzenDataGrid<GridLinkEncuestaSalidaDto> dataGridCaducados;
        private RadzenDataGrid<GridLinkEncuestaSalidaDto> dataGridBuscado;
        private string mensajeBoton = "Generar Link";
        /// <summary>
        /// Only the three bound lists are replaced by service results; starting them as empty lists
        /// lets the grids and the Any() check in RenderBuscar work before any load finishes or
        /// after a load fails.
        /// </summary>
        private List<GridLinkEncuestaSalidaDto> gridLinksActivosDto = new List<GridLinkEncuestaSalidaDto>();
        private List<GridLinkEncuestaSalidaDto> gridLinksCaducadosDto = new List<GridLinkEncuestaSalidaDto>();
        private List<GridLinkEncuestaSalidaDto> gridLinksUsadosDto = new List<GridLinkEncuestaSalidaDto>();
        private List<GridLinkEncuestaSalidaDto> gridLinksBuscadoDto = new List<GridLinkEncuestaSalidaDto>();
        /// <summary>
        /// Page 1 with 100 records is the only request ever made for the three tab lists, so each
        /// grid pages on the client through at most the rows that one request returned, using the
        /// 10, 25 and 50 sizes below.
        /// </summary>
        private int numpagina = 1;
        private int numregistros = 100;
        /// <summary>
        /// Radzen fills the three placeholders with the current page, the page count and the total
        /// row count.
        /// </summary>
        private string pagingSummaryFormat = "Mostrando página {0} de {1} <b>(total {2} registros)</b>";
        private IEnumerable<int> pageSizeOptions = new int[] { 10, 25, 50 };
        private bool showPagerSummary = true;

        private BadgeStyle estilocolorBaja = BadgeStyle.Success;
        protected override async Task OnInitializedAsync()
        {
            // The title is set and a render is forced first, so the layout header updates even
            // while the user record is still being read.
            Layout.HeadBarTitle = "Encuesta de Salida";
            await InvokeAsync(() => StateHasChanged());
            try
            {
                // The loader dialog opened here is closed by the DialogService.Close call in the
                // finally block, whether the user is found, missing or fails to parse.
                ShowBusyDialog();
                var userJson = await localStorage.GetItemAsync<string>("Usr");
                if (userJson != null)
                {
                    // Any failure here, whether bad JSON or a user without permisosUsuario, falls
                    // into the catch below and redirects to login just as a missing key does.
                    Usr = JsonConvert.DeserializeObject<UsuarioPODto>(userJson);
                    await setPermisosPage(Usr.permisosUsuario.IdCatRoles);
                }
                else
                {
                    NavManager.NavigateTo("/Login");
                }
            }
            catch
            {
                NavManager.NavigateTo("/Login");
            }
            finally
            {
                DialogService.Close();
            }
            // A user sent to the login page has no lists to load.
            if (Usr == null)
                return;
            try
            {
                // The three calls run one after another. If one throws, the lists already assigned
                // keep their new rows, the rest keep their previous value, and one error
                // notification shows the exception message.
                gridLinksActivosDto = await serviceEncuestaSalida.GridLinkEncuesta(numpagina, numregistros, 0, 0, Usr.Token);
                gridLinksUsadosDto = await serviceEncuestaSalida.GridLinkUsado(numpagina, numregistros, Usr.Token);
                gridLinksCaducadosDto = await serviceEncuestaSalida.GridLinkCaduco(numpagina, numregistros, 0, 0, Usr.Token);
            }
            catch (Exception e)
            {
                NotificationService.Notify(new NotificationMessage
                {
                    Severity = NotificationSeverity.Error,
                    Summary = "Error:",
                    Detail = e.Message,
                    Duration = 10000
                });
            }
        }
        private async Task ShowBusyDialog()
        {
            await DialogService.OpenAsync<Loader>("", null, new DialogOptions() { ShowTitle = false, Style = "min-height:auto;min-width:auto;width:auto", CloseDialogOnEsc = false });
        }
        async Task OnChange(int index)
        {
        }

        async Task OnPage(PagerEventArgs args)
        {
        }
        async Task FirstPageActivos()
        {
            await dataGridActivos.FirstPage();
        }
        async Task TenthPageActivos()
        {
            await dataGridActivos.GoToPage(9);
        }
        async Task LastPageActivos()
        {
            await dataGridActivos.LastPage();
        }
        public async Task BtnBuscarEmpleado()
        {
            try
            {
                datos = false;
                // Unlike the tab loads, this passes -1 for both paging arguments and the parsed
                // employee number as the last filter. int.Parse throws on null, empty or
                // non-numeric text, which the catch turns into an emptied result list and an error
                // notification.
                gridLinksBuscadoDto = await serviceEncuestaSalida.GridLinkEncuesta(-1, -1, 0, int.Parse(numEmpleado), Usr.Token);
                if (!gridLinksBuscadoDto.Any())
                {
                    // The searched value is copied before the text box is cleared, so the warning
                    // can still name it.
                    string numBuscado = numEmpleado;
                    numEmpleado = "";
                    NotificationService.Notify(new NotificationMessage
                    {
                        Severity = NotificationSeverity.Warning,
                        Summary = "Error:",
                        Detail = "No existe un link para el número de empleado " + numBuscado,
                        Duration = 10000
                    });
                }
            }
            catch (Exception e)
            {
                gridLinksBuscadoDto = new List<GridLinkEncuestaSalidaDto>();
                NotificationService.Notify(new NotificationMessage
                {
                    Severity = NotificationSeverity.Error,
                    Summary = "Error:",
                    Detail = e.Message,
                    Duration = 10000
                });
            }
        }
        public async Task BtnCancelar()
        {
            // Emptying the list is enough to hide the results grid, because RenderBuscar draws it
            // only while the list has rows.
            gridLinksBuscadoDto = new List<GridLinkEncuestaSalidaDto>();
        }
        async Task BtnCrearLink()
        {
            NavManager.NavigateTo("/LinkEncuestaSalida");
        }
        async Task UpdateLink(GridLinkEncuestaSalidaDto Datos)
        {
            // Confirm yields a nullable bool; comparing with true treats closing the dialog
            // without choosing (null) the same as No.
            var confirmacion = await DialogService.Confirm("¿Confirmar actualizar la vigencia para " + Datos.NombrePersonalBaja, "Se necesita confirmacion",
                new ConfirmOptions() { OkButtonText = "Sí", CancelButtonText = "No" });
            if (confirmacion == true)
            {
                // The new date is written onto the row object itself, so the notification below
                // shows the value that was sent. A failed update puts the old date back.
                var vigenciaAnterior = Datos.FechaVigencia;
                // Validity is always reset to twenty days from the current local time, not
                // extended from the old date: renewing on the 1st gives the 21st, whatever
                // FechaVigencia held.
                Datos.FechaVigencia = DateTime.Now.AddDays(20);
                try
                {
                    await serviceEncuestaSalida.UpdateLink(Datos, Usr.Token);
                }
                catch (Exception e)
                {
                    Datos.FechaVigencia = vigenciaAnterior;
                    NotificationService.Notify(new NotificationMessage
                    {
                        Severity = NotificationSeverity.Error,
                        Summary = "Error:",
                        Detail = e.Message,
                        Duration = 10000
                    });
                    return;
                }
                NotificationService.Notify(new NotificationMessage
                {
                    Severity = NotificationSeverity.Success,
                    Summary = "Ok:",
                    Detail = "La vigencia se actualizó hasta " + Datos.FechaVigencia,
                    Duration = 10000
                });
                // After a successful renewal only the active and expired lists are fetched again,
                // with the same page 1 and 100 records as at start-up; the used list is left as it
                // was.
                gridLinksActivosDto = await serviceEncuestaSalida.GridLinkEncuesta(numpagina, numregistros, 0, 0, Usr.Token);
                gridLinksCaducadosDto = await serviceEncuestaSalida.GridLinkCaduco(numpagina, numregistros, 0, 0, Usr.Token);
            }
        }
        async Task EditaLink(GridLinkEncuestaSalidaDto Datos)
        {
            // The employee number becomes the last route segment, so an edit page that takes that
            // segment must accept whatever format NumeroEmpleado has.
            NavManager.NavigateTo("/LinkEncuestaSalida/" + Datos.NumeroEmpleado);
        }
        async Task GeneraLink(GridLinkEncuestaSalidaDto Datos)
        {
            // 32 random bytes are written as two lowercase hex digits each, giving a 64-character
            // token; a byte of 10, for example, becomes 0a. The same string is appended to the
            // link and stored as Token.
            byte[] tokenBytes = RandomNumberGenerator.GetBytes(32);
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < tokenBytes.Length; i++)
            {
                builder.Append(tokenBytes[i].ToString("x2"));
            }
            LinkDto.Link = "https://encuestas.example/EncuestaSalida/" + builder;
            LinkDto.Token = builder.ToString();
            LinkDto.FechaCreacion = DateTime.Now;
            LinkDto.FechaVigencia = DateTime.Now.AddDays(20);
            try
            {
                // The service result replaces LinkDto, so the fields set above are kept only if
                // the service returns them; on failure the locally built values stay in LinkDto
                // and only a warning is shown.
                LinkDto = await serviceEncuestaSalida.InsertaLink(LinkDto, Usr.Token);
                NotificationService.Notify(new NotificationMessage
                {
                    Severity = NotificationSeverity.Success,
                    Summary = "Ok:",
                    Detail = "El link se generó con éxito, copie el link para enviar al ex-colaborador",
                    Duration = 10000
                });
            }
            catch (Exception ex)
            {
                NotificationService.Notify(new NotificationMessage
                {
                    Severity = NotificationSeverity.Warning,
                    Summary = "Aviso:",
                    Detail = ex.Message,
                    Duration = 10000
                });
            }
        }
        async Task muestraLink(GridLinkEncuestaSalidaDto Datos)
        {
            // The stored link is fetched again by IdLink rather than read from the grid row, and
            // it overwrites LinkDto before the dialog opens.
            LinkDto = await serviceEncuestaSalida.BuscaIdLink(Datos.IdLink, Usr.Token);
            string nombre = Datos.NombrePersonalBaja, link = LinkDto.Link;
            // Blazor matches the dictionary keys nombre and link to parameters of LinkDialog by
            // name, so renaming either side breaks the hand-off.
            await DialogService.OpenAsync<LinkDialog>("Link Usuario", new Dictionary<string, object>() { { "nombre", nombre }, { "link", link } },
                new DialogOptions() { ShowTitle = false, Style = "min-height:auto;min-width:auto;width:auto", CloseDialogOnEsc = false });
        }
        void TooltipVisualiza(ElementReference elementReference, TooltipOptions options = null) =>
            tooltipService.Open(elementReference, "Visualiza el link", options);
        private async Task setPermisosPage(int IdRol)
        {
            // Each entry pairs a role test with the array it assigns. Every entry is checked
            // without stopping at a match, so if several matched, the last one in insertion order
            // would decide the array.
            Dictionary<Predicate<int>, Action> operations = new Dictionary<Predicate<int>, Action>();
            // All five listed roles currently receive the same four true slots; any other role id
            // leaves the initial all-false array in place.
            operations.Add(Id => Id == (int)EnTipoRol.SuperUsuario, () => { permisosLinkEncuestaSalida = new bool[] { true, true, true, true }; });
            operations.Add(Id => Id == (int)EnTipoRol.Gerente, () => { permisosLinkEncuestaSalida = new bool[] { true, true, true, true }; });
            operations.Add(Id => Id == (int)EnTipoRol.Comprador, () => { permisosLinkEncuestaSalida = new bool[] { true, true, true, true }; });
            operations.Add(Id => Id == (int)EnTipoRol.Analista, () => { permisosLinkEncuestaSalida = new bool[] { true, true, true, true }; });
            operations.Add(Id => Id == (int)EnTipoRol.Reclutador, () => { permisosLinkEncuestaSalida = new bool[] { true, true, true, true }; });

            foreach (var item in operations)
            {
                if (item.Key(IdRol))
                    item.Value();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals for each call site so the renderer can match
            // frames between renders; a new call needs its own number rather than a computed one.
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "ControlRH - Encuesta de Salida")));
            builder.CloseComponent();
            // While Usr is null, which covers the start of initialization and the redirect to
            // login, only the loader is drawn and the permission slots are never read.
            if (Usr == null)
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "rz-p-4");
                builder.OpenComponent<Loader>(5);
                builder.CloseComponent();
                builder.CloseElement();
                return;
            }
            builder.OpenComponent<RadzenStack>(6);
            builder.AddAttribute(7, "Orientation", Orientation.Vertical);
            builder.AddAttribute(8, "AlignItems", AlignItems.Center);
            builder.AddAttribute(9, "JustifyContent", JustifyContent.Normal);
            builder.AddAttribute(10, "Gap", "1rem");
            builder.AddAttribute(11, "Wrap", FlexWrap.NoWrap);
            builder.AddAttribute(12, "Style", "width: 100%");
            // Header then body, stacked vertically and centred at full width.
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(content =>
            {
                RenderEncabezado(content);
                RenderCuerpo(content);
            }));
            builder.CloseComponent();
        }

        private void RenderEncabezado(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenStack>(0);
            builder.AddAttribute(1, "Orientation", Orientation.Horizontal);
            builder.AddAttribute(2, "AlignItems", AlignItems.Center);
            builder.AddAttribute(3, "JustifyContent", JustifyContent.SpaceBetween);
            builder.AddAttribute(4, "Gap", "1rem");
            builder.AddAttribute(5, "Wrap", FlexWrap.Wrap);
            builder.AddAttribute(6, "Style", "width: 100%");
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenComponent<RadzenStack>(8);
                header.AddAttribute(9, "Orientation", Orientation.Vertical);
                header.AddAttribute(10, "AlignItems", AlignItems.Start);
                header.AddAttribute(11, "JustifyContent", JustifyContent.Normal);
                header.AddAttribute(12, "Gap", "1rem");
                header.AddAttribute(13, "Wrap", FlexWrap.NoWrap);
                header.AddAttribute(14, "ChildContent", (RenderFragment)(titleStack =>
                {
                    titleStack.OpenComponent<RadzenCard>(15);
                    titleStack.AddAttribute(16, "class", "rz-shadow-0 rz-border-radius-3 rz-p-0");
                    // The card width is a fixed pixel value, so the title card does not shrink
                    // with the viewport.
                    titleStack.AddAttribute(17, "Style", "background-color: blueviolet; width: 600px;");
                    titleStack.AddAttribute(18, "ChildContent", (RenderFragment)(card =>
                    {
                        card.OpenComponent<RadzenText>(19);
                        card.AddAttribute(20, "TextStyle", TextStyle.H4);
                        card.AddAttribute(21, "class", "rz-color-on-primary-light");
                        card.AddAttribute(22, "Style", "text-align:center;");
                        card.AddAttribute(23, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(24, "<strong>Links de Encuestas de Salida</strong>")));
                        card.CloseComponent();
                    }));
                    titleStack.CloseComponent();
                }));
                header.CloseComponent();
                header.OpenComponent<RadzenImage>(25);
                // The image path is relative to the application's base path.
                header.AddAttribute(26, "Path", "Images/cosmicLogo.png");
                header.AddAttribute(27, "Style", "width: 5rem;");
                header.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderCuerpo(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenCard>(0);
            builder.AddAttribute(1, "Variant", Variant.Filled);
            builder.AddAttribute(2, "Class", "rz-my-12 rz-mx-auto");
            builder.AddAttribute(3, "Style", "max-width: 100%");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<RadzenStack>(5);
                card.AddAttribute(6, "Orientation", Orientation.Horizontal);
                card.AddAttribute(7, "JustifyContent", JustifyContent.End);
                card.AddAttribute(8, "Gap", "1rem");
                card.AddAttribute(9, "ChildContent", (RenderFragment)(buttons =>
                {
                    // Slot 0 alone decides whether the create button appears; the button navigates
                    // away instead of creating anything on this page.
                    if (permisosLinkEncuestaSalida[0])
                    {
                        buttons.OpenComponent<RadzenButton>(10);
                        buttons.AddAttribute(11, "class", "rz-border-radius-10 rz-shadow-10");
                        buttons.AddAttribute(12, "Shade", Shade.Light);
                        buttons.AddAttribute(13, "Text", "Crear un nuevo link");
                        buttons.AddAttribute(14, "ButtonStyle", ButtonStyle.Dark);
                        buttons.AddAttribute(15, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, BtnCrearLink));
                        buttons.CloseComponent();
                    }
                }));
                card.CloseComponent();
                // Slot 1 picks between the tab set and the Unauthorized component; the return
                // keeps both from being drawn together.
                if (permisosLinkEncuestaSalida[1])
                {
                    RenderTabs(card);
                    return;
                }
                card.OpenComponent<Unauthorized>(16);
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderTabs(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenTabs>(0);
            // tabPosition is never assigned here, so the tabs use the enum's default value.
            builder.AddAttribute(1, "Change", EventCallback.Factory.Create<int>(this, OnChange));
            builder.AddAttribute(2, "TabPosition", tabPosition);
            // Client render mode keeps every tab's content rendered on the client instead of
            // rebuilding it on each tab switch.
            builder.AddAttribute(3, "RenderMode", TabRenderMode.Client);
            builder.AddAttribute(4, "Tabs", (RenderFragment)(tabs =>
            {
                // Each grid gets a capture callback that stores its component instance in a field
                // after render; FirstPageActivos, TenthPageActivos and LastPageActivos depend on
                // dataGridActivos having been captured this way.
                AddTab(tabs, "Links Vigentes", grid => AddGrid(grid, gridLinksActivosDto, "No hay links vigentes", columns =>
                {
                    AddColumn(columns, "NumeroEmpleado", "Num Empleado");
                    AddColumn(columns, "NombrePersonalBaja", "Nombre");
                    AddColumn(columns, "PuestoBaja", "Puesto");
                    AddColumn(columns, "FechaVigencia", "Vigencia");
                    AddColumnVisualiza(columns);
                }, value => dataGridActivos = value));

                // The used tab has no action column, so used links can be neither viewed nor
                // renewed from here.
                AddTab(tabs, "Links Usados", grid => AddGrid(grid, gridLinksUsadosDto, "No hay links usados", columns =>
                {
                    AddColumn(columns, "NumeroEmpleado", "Num Empleado");
                    AddColumn(columns, "NombrePersonalBaja", "Nombre");
                    AddColumn(columns, "PuestoBaja", "Puesto");
                    AddColumn(columns, "FechaVigencia", "Vigencia");
                }, value => dataGridUsados = value));

                // The expired tab adds the edit and renew buttons, each shown only if its
                // permission slot is set.
                AddTab(tabs, "Links Caducados", grid => AddGrid(grid, gridLinksCaducadosDto, "No hay links caducos", columns =>
                {
                    AddColumn(columns, "NumeroEmpleado", "Num Empleado");
                    AddColumn(columns, "NombrePersonalBaja", "Nombre");
                    AddColumn(columns, "PuestoBaja", "Puesto");
                    AddColumn(columns, "FechaVigencia", "Vigencia");
                    AddColumnCaducados(columns);
                }, value => dataGridCaducados = value));

                // The search tab's content is drawn by RenderBuscar and depends on numEmpleado and
                // the search result list.
                AddTab(tabs, "Buscar Link", RenderBuscar);
            }));
            builder.CloseComponent();
        }

        private static void AddTab(RenderTreeBuilder builder, string text, RenderFragment content)
        {
            builder.OpenComponent<RadzenTabsItem>(0);
            builder.AddAttribute(1, "Text", text);
            builder.AddAttribute(2, "ChildContent", content);
            builder.CloseComponent();
        }

        private void AddGrid(RenderTreeBuilder builder, List<GridLinkEncuestaSalidaDto> data, string emptyText, RenderFragment columns, Action<RadzenDataGrid<GridLinkEncuestaSalidaDto>> capture)
        {
            builder.OpenComponent<RadzenDataGrid<GridLinkEncuestaSalidaDto>>(0);
            // The list reference is passed as is; a grid shows new rows when the field behind it
            // is given a new list and the page renders again.
            builder.AddAttribute(1, "Data", data);
            builder.AddAttribute(2, "AllowPaging", true);
            builder.AddAttribute(3, "PagerHorizontalAlign", HorizontalAlign.Center);
            builder.AddAttribute(4, "AllowSorting", true);
            builder.AddAttribute(5, "PageSizeOptions", pageSizeOptions);
            builder.AddAttribute(6, "ShowPagingSummary", showPagerSummary);
            builder.AddAttribute(7, "PagingSummaryFormat", pagingSummaryFormat);
            // Every grid shares the same OnPage handler and the same page-size and summary
            // settings.
            builder.AddAttribute(8, "Page", EventCallback.Factory.Create<PagerEventArgs>(this, OnPage));
            builder.AddAttribute(9, "EmptyText", emptyText);
            builder.AddAttribute(10, "Columns", columns);
            // The component reference is handed to the caller's action, so the one helper can fill
            // whichever grid field belongs to the tab.
            builder.AddComponentReferenceCapture(11, value => capture((RadzenDataGrid<GridLinkEncuestaSalidaDto>)value));
            builder.CloseComponent();
        }

        private static void AddColumn(RenderTreeBuilder builder, string property, string title)
        {
            builder.OpenComponent<RadzenDataGridColumn<GridLinkEncuestaSalidaDto>>(0);
            // Property is a string resolved by Radzen against GridLinkEncuestaSalidaDto for
            // display and sorting, so it must match a DTO property name exactly.
            builder.AddAttribute(1, "Property", property);
            builder.AddAttribute(2, "Title", title);
            builder.CloseComponent();
        }

        private void AddColumnVisualiza(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenDataGridColumn<GridLinkEncuestaSalidaDto>>(0);
            builder.AddAttribute(1, "TextAlign", TextAlign.Right);
            builder.AddAttribute(2, "Title", "Acciones");
            // The template runs once per row, and each lambda captures that row's DTO, so the view
            // button opens the link belonging to the row clicked.
            builder.AddAttribute(3, "Template", (RenderFragment<GridLinkEncuestaSalidaDto>)(link => template =>
            {
                template.OpenComponent<RadzenButton>(4);
                template.AddAttribute(5, "Icon", "visibility");
                template.AddAttribute(6, "ButtonStyle", ButtonStyle.Light);
                template.AddAttribute(7, "Variant", Variant.Flat);
                template.AddAttribute(8, "Size", ButtonSize.Medium);
                template.AddAttribute(9, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, args => muestraLink(link)));
                // The tooltip opens on mouse enter at the left of the button; this code does not
                // close it.
                template.AddAttribute(10, "MouseEnter", EventCallback.Factory.Create<ElementReference>(this, args => TooltipVisualiza(args, new TooltipOptions() { Position = TooltipPosition.Left })));
                template.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void AddColumnCaducados(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenDataGridColumn<GridLinkEncuestaSalidaDto>>(0);
            builder.AddAttribute(1, "TextAlign", TextAlign.Right);
            // This action column has no title, and a row shows no button at all when neither slot
            // 2 nor slot 3 is set.
            builder.AddAttribute(2, "Template", (RenderFragment<GridLinkEncuestaSalidaDto>)(link => template =>
            {
                if (permisosLinkEncuestaSalida[2])
                {
                    template.OpenComponent<RadzenButton>(3);
                    template.AddAttribute(4, "Icon", "edit");
                    template.AddAttribute(5, "ButtonStyle", ButtonStyle.Light);
                    template.AddAttribute(6, "Variant", Variant.Flat);
                    template.AddAttribute(7, "Size", ButtonSize.Medium);
                    template.AddAttribute(8, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, args => EditaLink(link)));
                    template.CloseComponent();
                }
                if (permisosLinkEncuestaSalida[3])
                {
                    template.OpenComponent<RadzenButton>(9);
                    template.AddAttribute(10, "Icon", "event_repeat");
                    template.AddAttribute(11, "ButtonStyle", ButtonStyle.Light);
                    template.AddAttribute(12, "Variant", Variant.Flat);
                    template.AddAttribute(13, "Size", ButtonSize.Medium);
                    // Renewing asks for confirmation first and then reloads the active and expired
                    // lists through UpdateLink.
                    template.AddAttribute(14, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, args => UpdateLink(link)));
                    template.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        private void RenderBuscar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenStack>(0);
            builder.AddAttribute(1, "Orientation", Orientation.Horizontal);
            builder.AddAttribute(2, "JustifyContent", JustifyContent.Center);
            builder.AddAttribute(3, "Gap", "1rem");
            builder.AddAttribute(4, "Class", "rz-p-6");
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(search =>
            {
                search.OpenComponent<RadzenStack>(6);
                search.AddAttribute(7, "Gap", "0");
                search.AddAttribute(8, "ChildContent", (RenderFragment)(fieldStack =>
                {
                    fieldStack.OpenComponent<RadzenFormField>(9);
                    fieldStack.AddAttribute(10, "Text", "Número de Empleado");
                    fieldStack.AddAttribute(11, "Variant", Variant.Outlined);
                    fieldStack.AddAttribute(12, "Start", (RenderFragment)(start => { }));
                    fieldStack.AddAttribute(13, "ChildContent", (RenderFragment)(field =>
                    {
                        field.OpenComponent<RadzenTextBox>(14);
                        field.AddAttribute(15, "Placeholder", "Escriba el número del colaborador");
                        field.AddAttribute(16, "class", "w-1000");
                        // Value, ValueChanged and ValueExpression together form the two-way
                        // binding that bind-Value would generate: typed text is written to
                        // numEmpleado, and the expression names that field for form validation.
                        field.AddAttribute(17, "Value", numEmpleado);
                        field.AddAttribute(18, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { numEmpleado = value; }));
                        field.AddAttribute(19, "ValueExpression", (Expression<Func<string>>)(() => numEmpleado));
                        field.CloseComponent();
                    }));
                    fieldStack.AddAttribute(20, "End", (RenderFragment)(end => { }));
                    fieldStack.CloseComponent();
                }));
                search.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<RadzenStack>(21);
            builder.AddAttribute(22, "Orientation", Orientation.Horizontal);
            builder.AddAttribute(23, "JustifyContent", JustifyContent.Center);
            builder.AddAttribute(24, "Gap", "1rem");
            builder.AddAttribute(25, "ChildContent", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<RadzenButton>(26);
                buttons.AddAttribute(27, "class", "rz-border-radius-10 rz-shadow-10");
                buttons.AddAttribute(28, "Shade", Shade.Light);
                buttons.AddAttribute(29, "Text", "Cancelar");
                buttons.AddAttribute(30, "ButtonStyle", ButtonStyle.Danger);
                buttons.AddAttribute(31, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, BtnCancelar));
                buttons.CloseComponent();
                buttons.OpenComponent<RadzenButton>(32);
                buttons.AddAttribute(33, "class", "rz-border-radius-10 rz-shadow-10");
                buttons.AddAttribute(34, "Shade", Shade.Light);
                buttons.AddAttribute(35, "Text", "Buscar");
                buttons.AddAttribute(36, "ButtonStyle", ButtonStyle.Dark);
                // Buscar parses numEmpleado only when clicked; Cancelar only clears the results
                // and leaves the typed text as it is.
                buttons.AddAttribute(37, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, BtnBuscarEmpleado));
                buttons.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(38, "<br>");

            // The results grid appears only when the last search returned rows, so its empty text
            // is never shown; unlike the tab grids it adds a Fecha Uso column next to the view
            // button.
            if (gridLinksBuscadoDto.Any())
            {
                AddGrid(builder, gridLinksBuscadoDto, "No hay links caducos", columns =>
                {
                    AddColumn(columns, "NumeroEmpleado", "Num Empleado");
                    AddColumn(columns, "NombrePersonalBaja", "Nombre");
                    AddColumn(columns, "PuestoBaja", "Puesto");
                    AddColumn(columns, "FechaVigencia", "Vigencia");
                    AddColumn(columns, "FechaUso", "Fecha Uso");
                    AddColumnVisualiza(columns);
                }, value => dataGridBuscado = value);
            }
        }
    }
}
