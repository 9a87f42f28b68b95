/*
 * Renders the dashboard page entirely in code. It reads the signed-in user from browser local
 * storage, loads the activations list from the dashboard service and builds the page with a render
 * tree instead of markup. The page has two states, switched by opcSelected: the nine menu cards
 * plus the activations grid, or one selected area shown through a DynamicComponent with a back
 * button. Expanding an activation row loads its people and vacancies into one list shared by the
 * page, and that list is shown under the row. Dialogs opened from the action buttons reload either
 * the grid or that list when they close.
 */
using ControlRH.Client.Components;
using ControlRH.Client.Services;
using ControlRH.Shared.Dto;
using ControlRH.Shared.LoginDtos;
using ControlRH.Shared.Tools;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;
using Radzen;
using Radzen.Blazor;
using System.Globalization;

namespace ControlRH.Client.Pages.DashboardPO
{
    [Route("/Dashboard")]
    [Layout(typeof(ControlRH.Client.Shared.NewMainLayout))]
    public class DashboardPO : ComponentBase
    {
        /// <summary>
        /// Stays true until the user has been read and the first load of activations has finished.
        /// While it is true, or while Usr is null, the page renders only the loader.
        /// </summary>
        private bool isLoading = true;
        /// <summary>
        /// Signed-in user deserialized from local storage. Its Token goes to every service call,
        /// and the whole object is handed to each dialog as the Usr parameter.
        /// </summary>
        private ControlRH.Shared.LoginDtos.UsuarioPODto Usr;
        /// <summary>
        /// Component references captured during rendering, like the card fields below. Blazor
        /// assigns them after the render that creates each component, so they stay null before that
        /// render.
        /// </summary>
        private Radzen.Blazor.RadzenDataGrid<ControlRH.Shared.Dto.ActivacionDto>? MainDataGrid;
        /// <summary>
        /// Rows of the activations grid. Each successful getActivaciones replaces the whole list;
        /// any failure leaves the previous list in place.
        /// </summary>
        private List<ControlRH.Shared.Dto.ActivacionDto> Data4Grid = new List<ActivacionDto>();
        private bool IsLoadingMainDataGrid = false;
        private Radzen.Blazor.RadzenDataGrid<ControlRH.Shared.Dto.ActivacionDetalleDto>? PosicionesDataGrid;
        private Radzen.Blazor.RadzenDataGrid<ControlRH.Shared.Dto.PuestoActivacionDto>? PersonalVacantesDataGrid;
        /// <summary>
        /// People and vacancies of the activation expanded most recently. There is one list for the
        /// whole page, so it only matches the row that openDetails last loaded.
        /// </summary>
        private List<ControlRH.Shared.Dto.PuestoActivacionDto> Data4PersonalVacantes = new List<PuestoActivacionDto>();
        /// <summary>
        /// Text shown in the selected-area header; each set method writes it.
        /// </summary>
        private string SelectedCardTitle = "TITULO SELECCIONADO";
        /// <summary>
        /// Switches the page between the menu with the activations grid (false) and the selected
        /// area (true).
        /// </summary>
        private bool opcSelected = false;
        /// <summary>
        /// Visibility of the three rows of menu cards. Every set method hides all three, and
        /// back2Dash shows them again.
        /// </summary>
        private bool isLine1Visible = true;
        private bool isLine2Visible = true;
        private bool isLine3Visible = true;
        private Radzen.Blazor.RadzenCard? SelectedCard;
        private Radzen.Blazor.RadzenCard? DataSelectedCard;
        private Radzen.Blazor.RadzenCard? DIRECCIONCard;
        private Radzen.Blazor.RadzenCard? OPERACIONESCard;
        private Radzen.Blazor.RadzenCard? SIGACard;
        private Radzen.Blazor.RadzenCard? TEMPORALESCard;
        private Radzen.Blazor.RadzenCard? REGIONCard;
        private Radzen.Blazor.RadzenCard? ESTADISTICASCard;
        private Radzen.Blazor.RadzenCard? CUENTACard;
        private Radzen.Blazor.RadzenCard? RECLUTADORCard;
        private Radzen.Blazor.RadzenCard? ADMONCard;

        /// <summary>
        /// Component type that the selected area's DynamicComponent creates. It starts as the
        /// loader and is replaced by a set method before the area becomes visible.
        /// </summary>
        private Type component2load = typeof(ControlRH.Client.Components.Loader);
        
        /// <summary>
        /// OnInitializedAsync writes this layout's header title, so the page expects a
        /// NewMainLayout instance to be cascaded to it.
        /// </summary>
        [CascadingParameter]
        public ControlRH.Client.Shared.NewMainLayout Layout { get; set; }

        [Inject]
        private Radzen.NotificationService NotificationService { get; set; }
        [Inject]
        private DialogService DialogService { get; set; }
        [Inject]
        private NavigationManager NavManager { get; set; }
        /// <summary>
        /// Browser storage that holds the serialized user under the key Usr.
        /// </summary>
        [Inject]
        private Blazored.LocalStorage.ILocalStorageService localStorage { get; set; } = null!;

        [Inject] private Services.IServiceDashboard _ServiceDashboard { get; set; }
        [Inject] private Services.IServicePuestoActivacion _ServicePuestoActivacion { get; set; }

        /// <summary>
        /// Sets the header title and re-renders so the title shows while the user is being read. A
        /// stored user leads to the first load of activations and then ends loading. When no user
        /// is stored, or reading or deserializing it throws, the browser goes to the login page
        /// instead.
        /// </summary>
        protected override async Task OnInitializedAsync(){
            Layout.HeadBarTitle = "Dashboard";
            await InvokeAsync(() => StateHasChanged());
            try
            {
                string usr = await localStorage.GetItemAsync<string>("Usr");
                if (usr != null)
                {
                    Usr = JsonConvert.DeserializeObject<UsuarioPODto>(usr);
                    // Awaited before isLoading changes, so the loader stays up until the grid has
                    // its first data or an error has been shown.
                    await getActivaciones();
                    isLoading = false;
                }
                else
                {
                   
                    NavManager.NavigateTo("/Login", false);
                }
            }
            catch (Exception es)
            {
                NavManager.NavigateTo("/Login", false);
            }
        }

        /// <summary>
        /// Loads the activations for the user's token into Data4Grid. A successful status whose
        /// Response reports failure shows the server's message. A 401 shows a session-expired
        /// notice and goes to login, and any other status shows its code and reason. Every
        /// activation dialog calls this method again after it closes.
        /// </summary>
        public async Task getActivaciones()
        {
            try
            {
                // Not awaited, because OpenAsync completes only when the dialog closes. Awaiting
                // it here would stop the request until the Close in finally, which could then
                // never run.
                _ = ShowBusyDialog();
                Response response = null;
                HttpResponseMessage respuestaHttp = await _ServiceDashboard.getDashboardActivacionesService(Usr.Token);
                if (respuestaHttp.IsSuccessStatusCode)
                {
                    // The body is a Response envelope: Success, Message and a Data payload.
                    response = JsonConvert.DeserializeObject<Response>(await respuestaHttp.Content.ReadAsStringAsync());

                    if (response.Success)
                    {
                        // Data.ToString() turns the payload back into JSON text so it can be read
                        // as the typed list.
                        Data4Grid = JsonConvert.DeserializeObject<List<ActivacionDto>>(response.Data.ToString());
                        await InvokeAsync(() => StateHasChanged());
                    }
                    else
                    {
                        NotificationService.Notify(new NotificationMessage
                        {
                            Severity = NotificationSeverity.Error,
                            Summary = "Error: ",
                            Detail = response.Message
                        });
                    }
                }
                else if (respuestaHttp.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    // A 401 means the token was refused, so the user is told to sign in again and
                    // sent to the login page.
                    NotificationService.Notify(new NotificationMessage
                    {
                        Severity = NotificationSeverity.Error,
                        Summary = "Sesión Caducada",
                        Detail = "Ingrese Nuevamente"
                    });
                    NavManager.NavigateTo("/Login",false);
                }
                else
                {
                    // Any other status shows its numeric name and reason phrase, and the grid
                    // keeps its previous rows.
                    NotificationService.Notify(new NotificationMessage
                    {
                        Severity = NotificationSeverity.Error,
                        Summary = respuestaHttp.StatusCode.ToString(),
                        Detail = respuestaHttp.ReasonPhrase
                    });
                }
            }
            catch (Exception ex)
            {
                NotificationService.Notify(new NotificationMessage
                {
                    Severity = NotificationSeverity.Error,
                    Summary = "Error: " + ex.Source,
                    Detail = ex.Message
                });
            }
            finally
            {
                // Runs after success, after every handled status and after an exception, so the
                // busy dialog opened at the start never stays on screen.
                DialogService.Close(null);
            }
        }

        /// <summary>
        /// Runs when a request's row is expanded: loads the people and vacancies of that activation
        /// into the second detail grid.
        /// </summary>
        public async Task openDetails(object args)
        {
            // The grid's RowExpand passes the row typed as object. Callers that reload after a
            // dialog pass the ActivacionDto directly.
            var _activacion = (ActivacionDto)args;
            // Cleared before the request, so the newly expanded row never shows the previous row's
            // people, whether the load is still running or has failed.
            Data4PersonalVacantes = new List<PuestoActivacionDto>();
            try
            {
                // IdActivacion is nullable; on a row without an id, .Value throws, and the catch
                // below shows that as a notification.
                HttpResponseMessage respuestaHttp = await _ServicePuestoActivacion.getPersonalActivacion(Usr.Token, _activacion.IdActivacion.Value);
                if (respuestaHttp.IsSuccessStatusCode)
                {
                    Response response = JsonConvert.DeserializeObject<Response>(await respuestaHttp.Content.ReadAsStringAsync());
                    // A request that reaches the server but reports failure leaves the list empty
                    // and shows the server's message.
                    if (response.Success)
                        Data4PersonalVacantes = JsonConvert.DeserializeObject<List<PuestoActivacionDto>>(response.Data.ToString());
                    else
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = response.Message });
                }
                else if (respuestaHttp.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                    NavManager.NavigateTo("/Login", false);
                }
                else
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = respuestaHttp.StatusCode.ToString(), Detail = respuestaHttp.ReasonPhrase });
                }
            }
            catch (Exception ex)
            {
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: " + ex.Source, Detail = ex.Message });
            }
            // Re-renders whether or not the load worked, so the detail grid shows either the new
            // list or the cleared one.
            await InvokeAsync(() => StateHasChanged());
        }

        /// <summary>
        /// Opens the request form: 1 new (no row), 2 modify, 3 add positions, 4 re-activate (on the
        /// given row). The dialog hands its parameters again whenever it re-renders (e.g. when the
        /// position side dialog opens), so a new request passes no _ActivacionInForm: the form's
        /// own new one must stay. The form closes itself without a result, so the grid is reloaded
        /// either way.
        /// </summary>
        private async Task openFormatoActivacion(int tipoActivacion, ActivacionDto _activacion)
        {
            // Indexed by tipoActivacion, so only 0 to 4 are valid. The folio is appended to the
            // title: type 2 on activation 15 gives "Modificar Activación 15", while type 1 with no
            // row leaves the text followed by a space.
            string[] titulos = { "", "Nueva Activación", "Modificar Activación", "Agregar Posiciones a la Activación", "Reactivar Activación" };
            var parametros = new Dictionary<string, object>() { { "Usr", Usr }, { "SelectedTipoActivacion", tipoActivacion } };
            if (_activacion != null)
                parametros.Add("_ActivacionInForm", _activacion);
            // Awaiting OpenAsync waits until the dialog closes. Overlay clicks cannot close it;
            // only the close button or the form itself can.
            await DialogService.OpenAsync<FormatoActivacion>($"{titulos[tipoActivacion]} {_activacion?.IdActivacion}", parametros,
                new DialogOptions() { Width = "90%", Height = "90%", CloseDialogOnOverlayClick = false, ShowClose = true });
            await getActivaciones();
        }

        /// <summary>
        /// Closes the activation keeping the chosen collaborators in another one's vacancies. The
        /// dialog closes without a result, so the grid is reloaded either way.
        /// </summary>
        private async Task openConservarColab(ActivacionDto _activacion)
        {
            await DialogService.OpenAsync<FormatoConservarColab>($"Conservar colaboradores de la activación {_activacion.IdActivacion}",
                new Dictionary<string, object>() { { "Usr", Usr }, { "_activacionInForm", _activacion } },
                new DialogOptions() { Width = "70%", CloseDialogOnOverlayClick = false, ShowClose = true });
            await getActivaciones();
        }

        /// <summary>
        /// Covers a vacancy with a hired person, or requests the termination of the position's
        /// holder for incapacity. Both dialogs change the row they get even when they fail, so the
        /// activation's people and vacancies are reloaded when they close.
        /// </summary>
        private async Task openAsignarVacante(ActivacionDto _activacion, PuestoActivacionDto _vacante)
        {
            await DialogService.OpenAsync<FormatoAsignarVacante>($"Asignar vacante {_vacante.GclaveCompleta}",
                new Dictionary<string, object>() { { "Usr", Usr }, { "vacante4Cubrir", _vacante } },
                new DialogOptions() { Width = "60%", CloseDialogOnOverlayClick = false, ShowClose = true });
            // openDetails clears and refills the shared people list for the same activation, so
            // the expanded row shows the vacancy's new state.
            await openDetails(_activacion);
        }

        /// <summary>
        /// Sends the activation as _activacionOrigen along with the position. Afterwards it reloads
        /// that activation's people the same way openAsignarVacante does.
        /// </summary>
        private async Task openIncapacidad(ActivacionDto _activacion, PuestoActivacionDto _puesto)
        {
            await DialogService.OpenAsync<FormatoIncapacidad>($"Baja por incapacidad {_puesto.GclaveCompleta}",
                new Dictionary<string, object>() { { "Usr", Usr }, { "puesto4incapacidad", _puesto }, { "_activacionOrigen", _activacion } },
                new DialogOptions() { Width = "60%", CloseDialogOnOverlayClick = false, ShowClose = true });
            await openDetails(_activacion);
        }

        /// <summary>
        /// Adds up the daily total shown in the positions grid. Base salary and fixed incentive are
        /// always added. The three allowances count only when Ayudas is true and the two prizes
        /// only when Premios is true, and each of those five is skipped when null. Extra support
        /// counts when ApoyoAdicional is true. Example: base 300, incentive 50, Ayudas true with
        /// food 20, transport null and phone 10, Premios false and no extra support gives 380,
        /// returned as "380.00".
        /// </summary>
        public string calcularTotales(ActivacionDetalleDto _dataDetalle)
        {
            decimal? calc = 0;
            calc = calc + _dataDetalle.SueldoDiarioBase;
            calc = calc + _dataDetalle.incentivoFijoDiario;            
            // Comparing with true treats a null flag like false.
            if(_dataDetalle.Ayudas == true){
                if(_dataDetalle.AyudaDespensa != null)
                    calc = calc + _dataDetalle.AyudaDespensa;
                if(_dataDetalle.AyudaTransporteGasolina != null)
                    calc = calc + _dataDetalle.AyudaTransporteGasolina;
                if(_dataDetalle.AyudaTelefonia != null)
                    calc = calc + _dataDetalle.AyudaTelefonia;
            }
            if(_dataDetalle.Premios == true){
                if(_dataDetalle.PremioAsistencia != null)
                    calc = calc + _dataDetalle.PremioAsistencia;
                if(_dataDetalle.PremioPuntualidad != null)
                    calc = calc + _dataDetalle.PremioPuntualidad;
            }
            if(_dataDetalle.ApoyoAdicional == true){
                calc = calc + _dataDetalle.ApoyoAdicionalCant;
            }
            return formatDinero(calc.Value);
        }
        /// <summary>
        /// Formats an amount with two decimals and a dot as separator, whatever the current
        /// culture. Example with a comma culture: 12.5 prints as "12,5", parses back to 12.5, F2
        /// gives "12,50" and the final Replace returns "12.50". With a dot culture it goes straight
        /// to "12.50". A null value gives "0.00".
        /// </summary>
        public string formatDinero(decimal? value)
        {
            if(value != null){
                string t=value.ToString();
                CultureInfo ci = System.Globalization.CultureInfo.CurrentCulture;
                string detectedDecimalSeparator = ci.NumberFormat.NumberDecimalSeparator;
                // The text from ToString already uses the culture's separator. The Replace only
                // changes text that holds a dot the culture does not use, and the parse then reads
                // it back with the current culture.
                decimal numericValue = decimal.Parse(t.Replace(".",detectedDecimalSeparator));
                // F2 writes no group separators, so the only comma the text can hold is the
                // decimal one.
                return (numericValue.ToString("F2")).Replace(",",".");
            }else{
                return "0.00";
            }
        }

        /// <summary>
        /// Opens the loader as a modal without a title that Esc cannot close. The returned task
        /// finishes only when the dialog closes, which is why getActivaciones discards it and
        /// closes the dialog itself.
        /// </summary>
        private async Task ShowBusyDialog() => await DialogService.OpenAsync<Loader>(
          "", null, new DialogOptions
          {
              ShowTitle = false,
              Style = "min-height:auto;min-width:auto;width:auto",
              CloseDialogOnEsc = false,
          });

        /// <summary>
        /// Each set method opens one dashboard area. It stores the header title and the component
        /// type for the DynamicComponent, switches to the selected state, hides the three card rows
        /// and re-renders. The nine methods differ only in their title and type.
        /// </summary>
        private async Task setDireccion(){
            SelectedCardTitle = $"Dirección";
            component2load = typeof(DashDireccion);
            opcSelected = true;
            isLine1Visible = false;
            isLine2Visible = false;
            isLine3Visible = false;
            await InvokeAsync(() => StateHasChanged());
        }

        private async Task setOperaciones(){
            SelectedCardTitle = $"Operaciones";
            component2load = typeof(DashOperaciones);
            opcSelected = true;
            isLine1Visible = false;
            isLine2Visible = false;
            isLine3Visible = false;
            await InvokeAsync(() => StateHasChanged());
        }

        private async Task setSiga(){
            SelectedCardTitle = $"SIGA";
            component2load = typeof(DashSiga);
            opcSelected = true;
            isLine1Visible = false;
            isLine2Visible = false;
            isLine3Visible = false;
            await InvokeAsync(() => StateHasChanged());
        }

        private async Task setTemporales(){
            SelectedCardTitle = $"Temporales";
            component2load = typeof(DashTemporales);
            opcSelected = true;
            isLine1Visible = false;
            isLine2Visible = false;
            isLine3Visible = false;
            await InvokeAsync(() => StateHasChanged());
        }

        private async Task setRegion(){
            SelectedCardTitle = $"Región";
            component2load = typeof(DashRegion);
            opcSelected = true;
            isLine1Visible = false;
            isLine2Visible = false;
            isLine3Visible = false;
            await InvokeAsync(() => StateHasChanged());
        }

        private async Task setEstadisticas(){
            SelectedCardTitle = $"Estadísticas";
            component2load = typeof(DashEstadisticas);
            opcSelected = true;
            isLine1Visible = false;
            isLine2Visible = false;
            isLine3Visible = false;
            await InvokeAsync(() => StateHasChanged());
        }

        private async Task setCuenta(){
            SelectedCardTitle = $"Cuenta";
            component2load = typeof(DashCuenta);
            opcSelected = true;
            isLine1Visible = false;
            isLine2Visible = false;
            isLine3Visible = false;
            await InvokeAsync(() => StateHasChanged());
        }

        private async Task setReclutador(){
            SelectedCardTitle = $"Reclutador";
            component2load = typeof(DashReclutador);
            opcSelected = true;
            isLine1Visible = false;
            isLine2Visible = false;
            isLine3Visible = false;
            await InvokeAsync(() => StateHasChanged());
        }

        private async Task setAdmon(){
            SelectedCardTitle = $"Administración";
            component2load = typeof(DashAdmon);
            opcSelected = true;
            isLine1Visible = false;
            isLine2Visible = false;
            isLine3Visible = false;
            await InvokeAsync(() => StateHasChanged());
        }

        /// <summary>
        /// Returns to the menu and the activations grid. The title and component2load keep the last
        /// area's values, but the row that shows them is hidden while opcSelected is false.
        /// </summary>
        private async Task back2Dash(){
            opcSelected = false;
            isLine1Visible = true;
            isLine2Visible = true;
            isLine3Visible = true;
            await InvokeAsync(() => StateHasChanged());
        }

        /// <summary>
        /// Builds the page. The page title is always emitted. Until Usr is set and loading has
        /// ended, only a padded loader follows and the method returns, so no part of the dashboard
        /// reads a null user. Sequence numbers are fixed literals, which the diffing requires, and
        /// they stay distinct across both branches.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, "ControlRH - Dashboard")));
            builder.CloseComponent();

            if (Usr == null || isLoading)
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "rz-p-4");
                builder.OpenComponent<Loader>(4);
                builder.CloseComponent();
                builder.CloseElement();
                return;
            }

            // The rest of the page is one vertical, centered, full-width stack whose children are
            // the rows built by BuildDashboardContent.
            builder.OpenComponent<RadzenStack>(5);
            builder.AddAttribute(6, "Orientation", Orientation.Vertical);
            builder.AddAttribute(7, "AlignItems", AlignItems.Center);
            builder.AddAttribute(8, "JustifyContent", JustifyContent.Normal);
            builder.AddAttribute(9, "Gap", "1rem");
            builder.AddAttribute(10, "Wrap", FlexWrap.NoWrap);
            builder.AddAttribute(11, "Style", "width: 100%");
            // The method group is cast to a RenderFragment, so the content is rebuilt from the
            // current fields on every render of this page.
            builder.AddAttribute(12, "ChildContent", (RenderFragment)BuildDashboardContent);
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays out seven rows in a fixed order, each in its own region, so every row can number
        /// its sequence from 0. The header always shows, the selected title and content show only
        /// while opcSelected is true, and the card rows follow their line flags.
        /// </summary>
        private void BuildDashboardContent(RenderTreeBuilder builder)
        {
            // A null visibility leaves out the Visible attribute, so the header row keeps the
            // stack's default. Wrap lets the logo move to the next line when space runs out.
            BuildRow(builder, 0, null, FlexWrap.Wrap, BuildHeader);
            BuildRow(builder, 1, opcSelected, FlexWrap.NoWrap, BuildSelectedTitle);
            BuildRow(builder, 2, isLine1Visible, FlexWrap.NoWrap, line =>
            {
                // Each capture lambda stores its rendered card in that card's own field.
                BuildMenuCard(line, 0, "DIRECCIÓN", setDireccion, card => DIRECCIONCard = card);
                BuildMenuCard(line, 1, "OPERACIONES", setOperaciones, card => OPERACIONESCard = card);
                BuildMenuCard(line, 2, "SIGA", setSiga, card => SIGACard = card);
            });
            BuildRow(builder, 3, isLine2Visible, FlexWrap.NoWrap, line =>
            {
                BuildMenuCard(line, 0, "TEMPORALES", setTemporales, card => TEMPORALESCard = card);
                BuildMenuCard(line, 1, "REGION", setRegion, card => REGIONCard = card);
                BuildMenuCard(line, 2, "ESTADISTICAS", setEstadisticas, card => ESTADISTICASCard = card);
            });
            BuildRow(builder, 4, isLine3Visible, FlexWrap.NoWrap, line =>
            {
                BuildMenuCard(line, 0, "CUENTA", setCuenta, card => CUENTACard = card);
                BuildMenuCard(line, 1, "RECLUTADOR", setReclutador, card => RECLUTADORCard = card);
                BuildMenuCard(line, 2, "ADMON", setAdmon, card => ADMONCard = card);
            });
            BuildRow(builder, 5, opcSelected, FlexWrap.NoWrap, BuildSelectedContent);
            // The activations grid shows with the menu cards.
            BuildRow(builder, 6, !opcSelected, FlexWrap.NoWrap, BuildActivaciones);
        }

        /// <summary>
        /// Wraps content in a full-width horizontal RadzenStack. Visible is passed only when a
        /// value is given, and false hides the row together with its content.
        /// </summary>
        private void BuildRow(RenderTreeBuilder builder, int region, bool? visible, FlexWrap wrap, RenderFragment content)
        {
            // The region gives each row its own sequence-number scope, so callers can number rows
            // 0 to 6 while each content fragment starts again from 0.
            builder.OpenRegion(region);
            builder.OpenComponent<RadzenStack>(0);
            builder.AddAttribute(1, "Orientation", Orientation.Horizontal);
            builder.AddAttribute(2, "AlignItems", AlignItems.Center);
            builder.AddAttribute(3, "JustifyContent", JustifyContent.SpaceBetween);
            builder.AddAttribute(4, "Gap", "1rem");
            builder.AddAttribute(5, "Wrap", wrap);
            if (visible.HasValue)
                builder.AddAttribute(6, "Visible", visible.Value);
            builder.AddAttribute(7, "Style", "width: 100%");
            builder.AddAttribute(8, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void BuildHeader(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenCard>(0);
            builder.AddAttribute(1, "class", "rz-shadow-0 rz-border-radius-3 rz-p-0");
            builder.AddAttribute(2, "Style", "background-color: blueviolet; width: 600px;");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<RadzenText>(0);
                card.AddAttribute(1, "TextStyle", TextStyle.H4);
                card.AddAttribute(2, "class", "rz-color-on-primary-light");
                card.AddAttribute(3, "Style", "text-align:center;");
                card.AddAttribute(4, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(0, "<strong>Dashboard</strong>")));
                card.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<RadzenImage>(4);
            builder.AddAttribute(5, "Path", "Images/cosmicLogo.png");
            builder.AddAttribute(6, "Style", "width: 5rem;");
            builder.CloseComponent();
        }

        /// <summary>
        /// Header of the selected area: a back button that calls back2Dash, followed by the current
        /// SelectedCardTitle.
        /// </summary>
        private void BuildSelectedTitle(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenCard>(0);
            builder.AddAttribute(1, "Style", "width:100%");
            builder.AddAttribute(2, "Variant", Variant.Filled);
            builder.AddAttribute(3, "Class", "rz-shadow-7 rz-border-radius-3 rz-p-12");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<RadzenStack>(0);
                card.AddAttribute(1, "Orientation", Orientation.Horizontal);
                card.AddAttribute(2, "AlignItems", AlignItems.Center);
                card.AddAttribute(3, "JustifyContent", JustifyContent.Stretch);
                card.AddAttribute(4, "Gap", "3rem");
                card.AddAttribute(5, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<RadzenButton>(0);
                    // The callback is created with this page as receiver, so the page also
                    // re-renders once back2Dash completes, besides its own StateHasChanged.
                    stack.AddAttribute(1, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, args => back2Dash()));
                    stack.AddAttribute(2, "Icon", "arrow_back_ios_new");
                    stack.AddAttribute(3, "ButtonStyle", ButtonStyle.Primary);
                    stack.AddAttribute(4, "Size", ButtonSize.Large);
                    stack.AddAttribute(5, "class", "rz-border-radius-10 rz-shadow-10");
                    stack.CloseComponent();

                    stack.OpenComponent<RadzenText>(6);
                    stack.AddAttribute(7, "TextStyle", TextStyle.H5);
                    stack.AddAttribute(8, "class", "rz-text-wrap rz-text-capitalize");
                    stack.AddAttribute(9, "Style", "");
                    stack.AddAttribute(10, "ChildContent", (RenderFragment)(text =>
                    {
                        text.OpenElement(0, "strong");
                        text.AddAttribute(1, "class", "rz-text-capitalize");
                        text.AddContent(2, SelectedCardTitle);
                        text.CloseElement();
                    }));
                    stack.CloseComponent();
                }));
                card.CloseComponent();
            }));
            // Stores this card in SelectedCard after each render that creates it.
            builder.AddComponentReferenceCapture(5, value => SelectedCard = (RadzenCard)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds one clickable menu card in its own region. onclick receives the set method as a
        /// Func&lt;Task&gt;, which Blazor treats as an event handler on the card's element. capture
        /// hands the created card back to the caller's field.
        /// </summary>
        private void BuildMenuCard(RenderTreeBuilder builder, int region, string title, Func<Task> onClick, Action<RadzenCard> capture)
        {
            builder.OpenRegion(region);
            builder.OpenComponent<RadzenCard>(0);
            builder.AddAttribute(1, "onclick", onClick);
            builder.AddAttribute(2, "Style", "width:100%");
            builder.AddAttribute(3, "Variant", Variant.Filled);
            builder.AddAttribute(4, "Class", "rz-shadow-7 rz-border-radius-3 rz-p-12");
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<RadzenText>(0);
                card.AddAttribute(1, "TextStyle", TextStyle.Subtitle1);
                card.AddAttribute(2, "class", "rz-text-wrap rz-text-capitalize");
                card.AddAttribute(3, "Style", "");
                card.AddAttribute(4, "ChildContent", (RenderFragment)(text =>
                    text.AddMarkupContent(0, "<strong class=\"rz-text-capitalize\">" + title + "</strong>")));
                card.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(6, value => capture((RadzenCard)value));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Hosts the area component chosen by a set method. DynamicComponent creates an instance of
        /// component2load and passes it no parameters.
        /// </summary>
        private void BuildSelectedContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenCard>(0);
            builder.AddAttribute(1, "Style", "width:100%");
            builder.AddAttribute(2, "Variant", Variant.Filled);
            builder.AddAttribute(3, "Class", "rz-shadow-7 rz-border-radius-3 rz-p-12");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<DynamicComponent>(0);
                card.AddAttribute(1, "Type", component2load);
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Activations card: a header with the new-activation button, then the paged, sortable grid
        /// of Data4Grid. Expanding a row both runs openDetails and renders BuildDetalles for that
        /// row.
        /// </summary>
        private void BuildActivaciones(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenCard>(0);
            builder.AddAttribute(1, "Style", "width:100%");
            builder.AddAttribute(2, "Variant", Variant.Filled);
            builder.AddAttribute(3, "Class", "rz-shadow-7 rz-border-radius-3 rz-p-4");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<RadzenStack>(0);
                card.AddAttribute(1, "Orientation", Orientation.Horizontal);
                card.AddAttribute(2, "AlignItems", AlignItems.Center);
                card.AddAttribute(3, "JustifyContent", JustifyContent.SpaceBetween);
                card.AddAttribute(4, "class", "rz-mb-4");
                card.AddAttribute(5, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<RadzenText>(0);
                    stack.AddAttribute(1, "TextStyle", TextStyle.H5);
                    stack.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(0, "<strong>Activaciones</strong>")));
                    stack.CloseComponent();
                    stack.OpenComponent<RadzenButton>(3);
                    stack.AddAttribute(4, "Text", "Nueva activación");
                    stack.AddAttribute(5, "Icon", "add_circle_outline");
                    stack.AddAttribute(6, "Style", "background: blueviolet");
                    // Type 1 with no row opens the form for a new activation.
                    stack.AddAttribute(7, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, args => openFormatoActivacion(1, null)));
                    stack.CloseComponent();
                }));
                card.CloseComponent();

                // The grid receives whichever list Data4Grid holds at render time. Because
                // getActivaciones replaces the list, the re-render it triggers hands the grid the
                // new one.
                card.OpenComponent<RadzenDataGrid<ActivacionDto>>(6);
                card.AddAttribute(7, "Data", Data4Grid);
                card.AddAttribute(8, "IsLoading", IsLoadingMainDataGrid);
                card.AddAttribute(9, "EmptyText", "Sin Información");
                card.AddAttribute(10, "AllowPaging", true);
                card.AddAttribute(11, "PageSize", 10);
                card.AddAttribute(12, "AllowSorting", true);
                card.AddAttribute(13, "GridLines", DataGridGridLines.Both);
                card.AddAttribute(14, "Density", Density.Compact);
                // Only one row can be expanded at a time, which matches the single people list
                // that openDetails fills.
                card.AddAttribute(15, "ExpandMode", DataGridExpandMode.Single);
                card.AddAttribute(16, "RowExpand", EventCallback.Factory.Create<ActivacionDto>(this, args => openDetails(args)));
                // The template closes over its row, so the positions come from that row while the
                // people list comes from the shared field.
                card.AddAttribute(17, "Template", (RenderFragment<ActivacionDto>)(act => detail => BuildDetalles(detail, act)));
                card.AddAttribute(18, "Columns", (RenderFragment)(columns =>
                {
                    // Indexed by activation type, with slot 0 empty. For types beyond the array,
                    // ElementAtOrDefault yields null, which the concatenation shows as nothing.
                    // Example: type 4 with reference 12 on folio 15 shows "Reactivación de 12",
                    // and a reference equal to the row's own folio adds no suffix.
                    string[] tipos = { "", "Nueva", "Modificación", "Posiciones adicionales", "Reactivación" };
                    // Only Folio, PO and Vigencia pass a property name. Vigencia binds to
                    // FechaInicio while its cell shows both start and end dates as day/month/year.
                    BuildColumn<ActivacionDto>(columns, 0, "Folio", a => a.IdActivacion, "IdActivacion", "80px");
                    BuildColumn<ActivacionDto>(columns, 1, "Tipo", a => tipos.ElementAtOrDefault(a.IdCatTipoActivacion)
                        + (a.IdActivacionOldRef.HasValue && a.IdActivacionOldRef != a.IdActivacion ? $" de {a.IdActivacionOldRef}" : ""));
                    // Reference type 3 shows the two authorizing names in parentheses; any other
                    // type shows numRef.
                    BuildColumn<ActivacionDto>(columns, 2, "Referencia", a => a.IdTipoReferencia == 3 ? $"IP ({a.NombreCatAutorizaAdminNom} / {a.NombreCatAutorizaAdminDG})" : $"{a.numRef}");
                    BuildColumn<ActivacionDto>(columns, 3, "Cliente", a => $"{a.ClienteGenNombre} / {a.ClienteNombre}");
                    BuildColumn<ActivacionDto>(columns, 4, "División / Unidad (UEN)", a => $"{a.DivisionNombre} / {a.UnidadNegocioNombre} ({a.Uen})");
                    BuildColumn<ActivacionDto>(columns, 5, "Cuenta", a => $"{a.CuentaGeneralNombre} / {a.CuentaProductoNombre}");
                    BuildColumn<ActivacionDto>(columns, 6, "Empresa", a => a.EmpresaNombre);
                    BuildColumn<ActivacionDto>(columns, 7, "PO", a => a.PoautorizadoMin, "PoautorizadoMin", "70px");
                    BuildColumn<ActivacionDto>(columns, 8, "Vigencia", a => $"{a.FechaInicio:dd/MM/yyyy} - {a.FechaFin:dd/MM/yyyy}", "FechaInicio");
                    BuildColumn<ActivacionDto>(columns, 9, "Observaciones", a => a.Observaciones);
                    columns.OpenComponent<RadzenDataGridColumn<ActivacionDto>>(10);
                    columns.AddAttribute(11, "Title", "Acciones");
                    columns.AddAttribute(12, "Width", "240px");
                    columns.AddAttribute(13, "Template", (RenderFragment<ActivacionDto>)(act => cell =>
                    {
                        cell.OpenComponent<RadzenStack>(0);
                        cell.AddAttribute(1, "Orientation", Orientation.Vertical);
                        cell.AddAttribute(2, "Gap", "0.25rem");
                        cell.AddAttribute(3, "ChildContent", (RenderFragment)(buttons =>
                        {
                            // Each button receives the row captured by the template. Types 2 to 4
                            // reopen the activation form on that row.
                            BuildActionButton(buttons, 0, "Modificar", "edit", ButtonStyle.Warning, () => openFormatoActivacion(2, act));
                            BuildActionButton(buttons, 1, "Agregar posiciones", "add_circle_outline", ButtonStyle.Info, () => openFormatoActivacion(3, act));
                            BuildActionButton(buttons, 2, "Reactivar", "autorenew", ButtonStyle.Success, () => openFormatoActivacion(4, act));
                            BuildActionButton(buttons, 3, "Conservar colaboradores", "group_remove", ButtonStyle.Danger, () => openConservarColab(act));
                        }));
                        cell.CloseComponent();
                    }));
                    columns.CloseComponent();
                }));
                card.AddComponentReferenceCapture(19, value => MainDataGrid = (RadzenDataGrid<ActivacionDto>)value);
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The expanded request: its position lines with their daily total, then the people and
        /// vacancies openDetails loaded for it.
        /// </summary>
        private void BuildDetalles(RenderTreeBuilder builder, ActivacionDto act)
        {
            builder.OpenComponent<RadzenText>(0);
            builder.AddAttribute(1, "TextStyle", TextStyle.Subtitle1);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Posiciones")));
            builder.CloseComponent();
            builder.OpenComponent<RadzenDataGrid<ActivacionDetalleDto>>(3);
            // Positions come from the expanded row itself, so this grid needs no request.
            builder.AddAttribute(4, "Data", act.detallePosiciones);
            builder.AddAttribute(5, "EmptyText", "Sin Información");
            builder.AddAttribute(6, "GridLines", DataGridGridLines.Both);
            builder.AddAttribute(7, "Density", Density.Compact);
            // The form stores the hours as DateTime text of the browser's culture.
            Func<string, string> hora = h => DateTime.TryParse(h, out var dt) ? dt.ToString("HH:mm") : h;
            builder.AddAttribute(8, "Columns", (RenderFragment)(columns =>
            {
                BuildColumn<ActivacionDetalleDto>(columns, 0, "GCLAVE", d => $"{d.raiz_GCLAVE} {d.ConsecutivoInicial} - {d.ConsecutivoFinal}");
                BuildColumn<ActivacionDetalleDto>(columns, 1, "Vacantes", d => d.CantidadVacantes);
                BuildColumn<ActivacionDetalleDto>(columns, 2, "Categoría", d => $"{d.Categoria} {d.PosicionDescripcion}");
                // Fixed days show WeekDays as stored; otherwise the cell shows the word Variables.
                BuildColumn<ActivacionDetalleDto>(columns, 3, "Días", d => d.isDiasFijo ? d.WeekDays : "Variables");
                // hora turns any text it can parse into 24-hour HH:mm, so a text read as 8:30 PM
                // gives 20:30. Text that does not parse, null included, is shown as stored.
                BuildColumn<ActivacionDetalleDto>(columns, 4, "Horario", d => d.IsHorarioFijo ? $"{hora(d.HorarioEntrada)} - {hora(d.HorarioSalida)}" : "Variable");
                BuildColumn<ActivacionDetalleDto>(columns, 5, "Ubicación", d => $"{d.nombreRegion} / {d.nombreEstado} / {d.nombreLocalidad}");
                // calcularTotales already returns two decimals with a dot, so only the currency
                // sign is added here.
                BuildColumn<ActivacionDetalleDto>(columns, 6, "Total diario", d => "$ " + calcularTotales(d));
            }));
            builder.AddComponentReferenceCapture(9, value => PosicionesDataGrid = (RadzenDataGrid<ActivacionDetalleDto>)value);
            builder.CloseComponent();

            builder.OpenComponent<RadzenText>(10);
            builder.AddAttribute(11, "TextStyle", TextStyle.Subtitle1);
            builder.AddAttribute(12, "class", "rz-mt-4");
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Personal y vacantes")));
            builder.CloseComponent();
            builder.OpenComponent<RadzenDataGrid<PuestoActivacionDto>>(14);
            // Read when this template renders, so it shows whatever openDetails last loaded;
            // openDetails re-renders the page after filling it.
            builder.AddAttribute(15, "Data", Data4PersonalVacantes);
            builder.AddAttribute(16, "EmptyText", "Sin Información");
            builder.AddAttribute(17, "GridLines", DataGridGridLines.Both);
            builder.AddAttribute(18, "Density", Density.Compact);
            builder.AddAttribute(19, "AllowPaging", true);
            builder.AddAttribute(20, "PageSize", 10);
            builder.AddAttribute(21, "Columns", (RenderFragment)(columns =>
            {
                BuildColumn<PuestoActivacionDto>(columns, 0, "GCLAVE", p => p.GclaveCompleta);
                BuildColumn<PuestoActivacionDto>(columns, 1, "Categoría", p => p.Categoria);
                // Casting to the nullable enum shows the status name. A value with no matching
                // name prints as its number, and null prints nothing.
                BuildColumn<PuestoActivacionDto>(columns, 2, "Estatus", p => (ControlRH.Shared.Roles.PuestoActivacionEstatus?)p.IdCatEstatusPuestoActivacion);
                BuildColumn<PuestoActivacionDto>(columns, 3, "No Empleado", p => p.NoEmpleado);
                BuildColumn<PuestoActivacionDto>(columns, 4, "Nombre", p => $"{p.NombresPersonal} {p.ApaternoPersonal} {p.AmaternoPersonal}");
                BuildColumn<PuestoActivacionDto>(columns, 5, "RFC", p => p.Rfcpersonal);
                BuildColumn<PuestoActivacionDto>(columns, 6, "Fecha Estatus", p => $"{p.FechaEstatus:dd/MM/yyyy}");
                BuildColumn<PuestoActivacionDto>(columns, 7, "Observaciones", p => p.Observaciones);
                columns.OpenComponent<RadzenDataGridColumn<PuestoActivacionDto>>(8);
                columns.AddAttribute(9, "Title", "Acciones");
                columns.AddAttribute(10, "Width", "130px");
                columns.AddAttribute(11, "Template", (RenderFragment<PuestoActivacionDto>)(puesto => cell =>
                {
                    // Vacant positions offer assignment and assigned ones offer the incapacity
                    // termination; any other status gets no button. The two regions keep the two
                    // buttons' sequence numbers apart.
                    if (puesto.IdCatEstatusPuestoActivacion == (int)ControlRH.Shared.Roles.PuestoActivacionEstatus.Vacante)
                        BuildActionButton(cell, 0, "Asignar", "how_to_reg", ButtonStyle.Info, () => openAsignarVacante(act, puesto));
                    else if (puesto.IdCatEstatusPuestoActivacion == (int)ControlRH.Shared.Roles.PuestoActivacionEstatus.Asignado)
                        BuildActionButton(cell, 1, "Incapacidad", "personal_injury", ButtonStyle.Danger, () => openIncapacidad(act, puesto));
                }));
                columns.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(22, value => PersonalVacantesDataGrid = (RadzenDataGrid<PuestoActivacionDto>)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Adds one data column in its own region. Each cell renders value(item) as wrapping Body2
        /// text, where AddContent writes the object's text form and nothing for null. property is
        /// set only when given and names the field the grid binds the column to, for example for
        /// sorting. width defaults to auto.
        /// </summary>
        private static void BuildColumn<T>(RenderTreeBuilder builder, int region, string title, Func<T, object> value, string property = null, string width = "auto")
        {
            builder.OpenRegion(region);
            builder.OpenComponent<RadzenDataGridColumn<T>>(0);
            builder.AddAttribute(1, "Title", title);
            builder.AddAttribute(2, "Width", width);
            if (property != null)
                builder.AddAttribute(3, "Property", property);
            builder.AddAttribute(4, "Template", (RenderFragment<T>)(item => cell =>
            {
                cell.OpenComponent<RadzenText>(0);
                cell.AddAttribute(1, "TextStyle", TextStyle.Body2);
                cell.AddAttribute(2, "Style", "white-space: normal; text-wrap: balance; overflow-wrap: anywhere;");
                cell.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, value(item))));
                cell.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Adds one small lighter-shade button in its own region. Its click wraps onClick in an
        /// EventCallback with this page as receiver, so the page re-renders when the returned task
        /// finishes, after the dialog it opens has closed and its reload has run.
        /// </summary>
        private void BuildActionButton(RenderTreeBuilder builder, int region, string text, string icon, ButtonStyle style, Func<Task> onClick)
        {
            builder.OpenRegion(region);
            builder.OpenComponent<RadzenButton>(0);
            builder.AddAttribute(1, "Text", text);
            builder.AddAttribute(2, "Icon", icon);
            builder.AddAttribute(3, "ButtonStyle", style);
            builder.AddAttribute(4, "Size", ButtonSize.ExtraSmall);
            builder.AddAttribute(5, "Shade", Shade.Lighter);
            builder.AddAttribute(6, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, args => onClick()));
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
