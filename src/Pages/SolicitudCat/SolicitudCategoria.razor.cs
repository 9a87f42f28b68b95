/*
 * Runs a Blazor page where a user picks a general client, then one of its general accounts, then a
 * product account, and lists that account's positions in a grid, with a form for requesting a new
 * position. Each loader uses the stored user's token to call an injected service, unwraps a
 * Response envelope whose Data holds the payload, and fills one list field that a dropdown or grid
 * binds to. In the loaders, a 401 reply sends the user to the login page. The chosen client,
 * general account and product account are shared fields that later steps read, so they must be
 * chosen in that order. OnInvalidSubmit opens and closes the new-position form, OnSubmit validates
 * and posts it, and a successful post reloads the first tab's grid.
 */
using ControlRH.Client.Services;
using ControlRH.Client.Shared;
using ControlRH.Shared.Dto;
using ControlRH.Shared.Dto.EvdaniaDtos;
using ControlRH.Shared.LoginDtos;
using ControlRH.Shared.Tools;
using ControlRH.Shared;
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using Radzen;
using Radzen.Blazor;
using Blazored.LocalStorage;
using System.Net.Http;
using System.Net;
using System.Globalization;
using static System.Runtime.InteropServices.JavaScript.JSType;
using ControlRH.Client.Components;

namespace ControlRH.Client.Pages.SolicitudCat
{
    [Layout(typeof(NewMainLayout))]
    [Route("/SolicitudCategoria")]
    public partial class SolicitudCategoria
    {
        /// <summary>
        /// OnInitializedAsync sets the header title on this layout before its try block, so if no
        /// layout is cascaded the exception leaves initialization instead of redirecting to login.
        /// </summary>
        [CascadingParameter] public NewMainLayout Layout { get; set; }

        /// <summary>
        /// Deserialized from the "Usr" local storage entry during initialization. Its Token goes to
        /// every service call, its role id goes to setPermisosPage and its usuario.IdUsuario
        /// becomes the creator of a submitted position. It stays null until initialization
        /// succeeds.
        /// </summary>
        UsuarioPODto Usr;

        /// <summary>
        /// Set by getCuentasGenerales from the dropdown's change argument. OnSubmit later reads its
        /// IdCatClienteGeneral to decide the Caja rule, so a client must be chosen before
        /// submitting.
        /// </summary>
        RadzenDropDown<CatClienteGeneralDto> ClientesGeneralesDrpDwn;
        List<CatClienteGeneralDto> CatClientesGen;
        CatClienteGeneralDto SelectedClienteGen;

        /// <summary>
        /// Cleared whenever a new general client is chosen. It is the value that getCuentasProducto
        /// sends to the service, so it must be set before product accounts load.
        /// </summary>
        RadzenDropDown<CatCuentaGeneralDto> CuentaGeneralDrpDwn;
        List<CatCuentaGeneralDto> CatCuentasGenerales;
        CatCuentaGeneralDto selectedCuentaGeneral;

        /// <summary>
        /// Cleared whenever product accounts reload. getPuesto requires it and sends it to the
        /// service, and setNuevoPuestoForm copies its id and Cuenta into the new form when the form
        /// opens.
        /// </summary>
        RadzenDropDown<CuentaProductoDto> CuentaProyectoDrpDwn;
        List<CuentaProductoDto> CatCuentas;
        CuentaProductoDto selectedCuenta;

        /// <summary>
        /// Replaced on each successful getPuesto call with the positions of the selected product
        /// account.
        /// </summary>
        List<CatPuestoDto> CatCategorias;
        List<CatPuestoSolicitadoDto> PuestosSolicitados;
        /// <summary>
        /// True while getPuesto or the OnSubmit post is in flight. getPuesto always clears it in
        /// its finally block, and OnSubmit clears it on each failure path after it was set.
        /// </summary>
        bool isLoadingGrid;
        RadzenDataGrid<CatPuestoDto> CategoriaPuestoDataGrid;
        RadzenDataGrid<CatPuestoSolicitadoDto> CategoriaPuestoSolicitadosDataGrid;

        /// <summary>
        /// Tracks whether the new-position form is open. OnInvalidSubmit inverts it and a
        /// successful submit forces it back to false.
        /// </summary>
        bool nuevoPuesto;
        List<Evdania_NivelesPuestoDto> _nivelesPuesto;
        RadzenDropDown<Evdania_NivelesPuestoDto> nivelesPuestoDrpDwn;
        /// <summary>
        /// Reset to null each time the form is opened, closed or successfully submitted, so the
        /// level dropdown starts empty.
        /// </summary>
        Evdania_NivelesPuestoDto selectedNivel = null;
        /// <summary>
        /// These four checkbox states are copied into formNuevoPuesto by the matching toggle
        /// methods. setNuevoPuestoForm sets them all back to false.
        /// </summary>
        bool ayudas = false;
        bool premios = false;
        bool ayudaAdicional = false;
        bool primaDominical = false;
        /// <summary>
        /// Cleared by every selection change and every failed check. It is set to true only after
        /// all OnSubmit checks pass.
        /// </summary>
        bool isFormValid = false;
        /// <summary>
        /// Active tab index. It is reset to 0 after positions load and after a successful submit.
        /// OnTabChange maps 0 to positions and 1 to requested positions.
        /// </summary>
        int selectedIndex = 0;
        bool validandoCategoria = false;

        [Inject] NotificationService _NotificationService { get; set; }
        [Inject] DialogService _DialogService { get; set; }
        [Inject] NavigationManager _NavManager { get; set; }
        [Inject] TooltipService _TooltipService { get; set; }
        [Inject] ILocalStorageService localStorage { get; set; }
        [Inject] IServiceActivaciones _ServiceActivaciones { get; set; }
        [Inject] IServiceCatPuesto _ServiceCatpuesto { get; set; }
        [Inject] IServiceEvdaniaCats _ServiceEvdaniaCats { get; set; }
        [Inject] IServiceClientesGenerales _ServiceClientesGenerales { get; set; }
        [Inject] IServiceCuentasGenerales _ServiceCuentasGenerales { get; set; }
        [Inject] IServiceCuentaProducto _ServiceCuentaProducto { get; set; }

        /// <summary>
        /// Sets the title, then reads the stored user. If the user is present, it loads the general
        /// clients and applies the role's permissions. If no user is stored, or any step throws, it
        /// navigates to login. getClientesGenerales handles its own exceptions, so only a bad
        /// stored JSON or a failure in setPermisosPage reaches this catch. isLoading is cleared in
        /// every case.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            Layout.HeadBarTitle = "Solicitud Categoria";
            // Renders the new title before the local storage read is awaited.
            await InvokeAsync(StateHasChanged);
            try
            {
                isLoading = true;
                string? _Usr = await localStorage.GetItemAsync<string>("Usr");
                if (_Usr is not null)
                {
                    Usr = JsonConvert.DeserializeObject<UsuarioPODto>(_Usr);
                    await getClientesGenerales();
                    await setPermisosPage(Usr.permisosUsuario.IdCatRoles);

                }
                else
                {
                    _NavManager.NavigateTo("/Login", false);
                }
            }
            catch (Exception)
            {
                _NavManager.NavigateTo("/Login", false);
            }
            finally { isLoading = false; }
        }

        /// <summary>
        /// Abre un dialogo de Espera
        /// </summary>
        private async Task ShowBusyDialog()
        {
            // The loader dialog has no title and ignores Esc, so it stays open until it is closed
            // through DialogService.
            await _DialogService.OpenAsync<Loader>("", null, new DialogOptions() { ShowTitle = false, Style = "min-height:auto;min-width:auto;width:auto", CloseDialogOnEsc = false });
        }

        /// <summary>
        /// Shows the envelope handling that the other loaders repeat. A success status is parsed as
        /// a Response. If Success is set, Data is parsed as the target list. Otherwise its Message
        /// is shown. A 401 shows a session-expired notice and goes to login, and any other status
        /// shows its code and reason. Exceptions are caught and shown, so callers never see them.
        /// </summary>
        public async Task getClientesGenerales()
        {
            try
            {
                Response _response = null;
                HttpResponseMessage result = await _ServiceClientesGenerales.getClientesGeneralesService(Usr.Token);
                if (result.IsSuccessStatusCode)
                {
                    _response = JsonConvert.DeserializeObject<Response>((await result.Content.ReadAsStringAsync()));

                    if (_response.Success)
                    {
                        // Data is turned back into JSON text with ToString and parsed again as the
                        // list type.
                        CatClientesGen = JsonConvert.DeserializeObject<List<CatClienteGeneralDto>>(_response.Data.ToString());
                        await InvokeAsync(StateHasChanged);
                    }
                    else
                    {
                        _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = _response.Message });
                    }
                }
                else
                {
                    if (result.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                        _NavManager.NavigateTo("/Login", false);
                    }
                    else
                    {
                        _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = result.StatusCode.ToString(), Detail = result.ReasonPhrase });
                    }
                }
            }
            catch (Exception ex)
            {
                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: " + ex.Source, Detail = ex.Message });
            }
        }

        /// <summary>
        /// Change handler for the client dropdown. args is the chosen client, or null when the
        /// dropdown is cleared. It drops the general account selection and validity first, so an
        /// account from the previous client cannot stay selected. With null args it only warns, and
        /// CatCuentasGenerales keeps its old contents.
        /// </summary>
        public async Task getCuentasGenerales(object args)
        {
            isFormValid = false;
            selectedCuentaGeneral = null;
            if (args is not null)
            {
                try
                {
                    // A non-client argument makes this cast throw, and the catch below turns that
                    // into a notification.
                    SelectedClienteGen = (CatClienteGeneralDto)args;
                    Response _response = null;
                    // The whole client DTO is sent, not just its id.
                    HttpResponseMessage result = await _ServiceCuentasGenerales.getCuentasGeneralesService(Usr.Token, SelectedClienteGen);
                    if (result.IsSuccessStatusCode)
                    {
                        _response = JsonConvert.DeserializeObject<Response>((await result.Content.ReadAsStringAsync()));

                        if (_response.Success)
                        {
                            CatCuentasGenerales = JsonConvert.DeserializeObject<List<CatCuentaGeneralDto>>(_response.Data.ToString());
                            await InvokeAsync(StateHasChanged);
                        }
                        else
                        {
                            _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = _response.Message });
                        }
                    }
                    else
                    {
                        if (result.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                            _NavManager.NavigateTo("/Login", false);
                        }
                        else
                        {
                            _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = result.StatusCode.ToString(), Detail = result.ReasonPhrase });
                        }
                    }
                }
                catch (Exception ex)
                {
                    _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: " + ex.Source, Detail = ex.Message });
                }
            }
            else
            {
                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Warning, Summary = "", Detail = "Seleccione Cliente General" });
                await InvokeAsync(StateHasChanged);
            }

        }
        /// <summary>
        /// The args value is ignored. The service receives the selectedCuentaGeneral field, so the
        /// general account must already be bound when this runs. It clears the product account
        /// selection and validity first, so getPuesto cannot run with an account from the previous
        /// general account.
        /// </summary>
        private async Task getCuentasProducto(object args)
        {
            isFormValid = false;
            selectedCuenta = null;
            try
            {
                Response _response = null;
                HttpResponseMessage result = await _ServiceCuentaProducto.getCuentasProductosService(Usr.Token, selectedCuentaGeneral);
                if (result.IsSuccessStatusCode)
                {
                    _response = JsonConvert.DeserializeObject<Response>((await result.Content.ReadAsStringAsync()));

                    if (_response.Success)
                    {
                        CatCuentas = JsonConvert.DeserializeObject<List<CuentaProductoDto>>(_response.Data.ToString());
                        await InvokeAsync(StateHasChanged);
                    }
                    else
                    {
                        _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = _response.Message });
                    }
                }
                else
                {
                    if (result.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                        _NavManager.NavigateTo("/Login", false);
                    }
                    else
                    {
                        _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = result.StatusCode.ToString(), Detail = result.ReasonPhrase });
                    }
                }
            }
            catch (Exception ex)
            {
                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: " + ex.Source, Detail = ex.Message });
            }
        }

        /// <summary>
        /// Loads positions only when client, general account and product account are all chosen,
        /// and otherwise shows a missing-fields error. args is ignored, and OnTabChange passes the
        /// tab index here. A successful load also raises categoriaInvalida and returns to the first
        /// tab. The finally block clears the grid's loading state and re-renders even when the
        /// fields were missing.
        /// </summary>
        public async Task getPuesto(object args)
        {
            isFormValid = false;
            try
            {
                if (SelectedClienteGen is not null && selectedCuentaGeneral is not null && selectedCuenta is not null)
                {
                    {
                        isLoadingGrid = true;
                        Response _response = null;
                        HttpResponseMessage result = await _ServiceCatpuesto.getAllPuestosService(Usr.Token,  selectedCuenta);
                        if (result.IsSuccessStatusCode)
                        {
                            _response = JsonConvert.DeserializeObject<Response>((await result.Content.ReadAsStringAsync()));

                            if (_response.Success)
                            {
                                CatCategorias = JsonConvert.DeserializeObject<List<CatPuestoDto>>(_response.Data.ToString());
                                // categoriaInvalida is raised again on every successful load.
                                categoriaInvalida = true;
                                selectedIndex = 0;
                                await InvokeAsync(StateHasChanged);
                            }
                            else
                            {
                                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = _response.Message });
                            }
                        }
                        else
                        {
                            if (result.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                                _NavManager.NavigateTo("/Login", false);
                            }
                            else
                            {
                                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = result.StatusCode.ToString(), Detail = result.ReasonPhrase });
                            }
                        }
                    }
                }
                else
                {
                    _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = "Campos necesarios faltantes" });
                }
            }
            catch (Exception ex)
            {
                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: " + ex.Source, Detail = ex.Message });
            }
            finally { isLoadingGrid = false; await InvokeAsync(StateHasChanged); }
        }
        
        #region PuestoNuevo

        /// <summary>
        /// Always resets the four benefit checkboxes and validity and replaces the form DTO, so the
        /// form opens or closes empty. Only the opening path also fills in the account and fetches
        /// the levels.
        /// </summary>
        public async Task setNuevoPuestoForm()
        {
            ayudas = false;
            premios = false;
            ayudaAdicional = false;
            primaDominical = false;
            isFormValid = false;
            formNuevoPuesto = new CatPuestoDto();
            // The account and the level list are loaded only when the form is about to open, that
            // is while nuevoPuesto is still false. OnInvalidSubmit flips the flag afterwards, so
            // opening loads the data and closing only clears it. selectedCuenta must be set when
            // opening or this throws.
            if (!nuevoPuesto)
            {
                formNuevoPuesto.IdCatCuentaProducto = selectedCuenta.IdCatCuentaProducto;
                formNuevoPuesto.NombreCuentaProducto = selectedCuenta.Cuenta;

                // Levels are fetched again every time the form opens, not cached.
                await getNivelesPuesto();
            }
        }
       
        /// <summary>
        /// Fills _nivelesPuesto for the level dropdown, using the same envelope and 401 handling as
        /// the other loaders.
        /// </summary>
        public async Task getNivelesPuesto()
        {
            try
            {
                Response _response = null;
                HttpResponseMessage result = await _ServiceEvdaniaCats.getNivelesPuestos(Usr.Token);
                if (result.IsSuccessStatusCode)
                {
                    _response = JsonConvert.DeserializeObject<Response>((await result.Content.ReadAsStringAsync()));

                    if (_response.Success)
                    {
                        _nivelesPuesto = JsonConvert.DeserializeObject<List<Evdania_NivelesPuestoDto>>(_response.Data.ToString());
                        await InvokeAsync(StateHasChanged);
                    }
                    else
                    {
                        _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = _response.Message });
                    }
                }
                else
                {
                    if (result.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                        _NavManager.NavigateTo("/Login", false);
                    }
                    else
                    {
                        _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = result.StatusCode.ToString(), Detail = result.ReasonPhrase });
                    }
                }
            }
            catch (Exception ex)
            {
                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: " + ex.Source, Detail = ex.Message });
            }
        }

        /// <summary>
        /// Copies the chosen level's Id and Name into the form so submission can check
        /// Evdania_NivelesPuestoId. Clearing the dropdown passes null, which clears the level on
        /// the form and shows the client-selection warning text.
        /// </summary>
        public async Task validateNivel(object args)
        {
            if (args is not null)
            {
                try
                {
                    // An argument of another type throws here, and the error is shown while the
                    // form's level stays as it was.
                    Evdania_NivelesPuestoDto nivel = (Evdania_NivelesPuestoDto)args;
                    formNuevoPuesto.Evdania_NivelesPuestoId = nivel.Id;
                    formNuevoPuesto.NombreNivelesPuesto = nivel.Name;
                }
                catch (Exception ex)
                {
                    _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: " + ex.Source, Detail = ex.Message });
                }
            }
            else
            {
                formNuevoPuesto.Evdania_NivelesPuestoId = null;
                formNuevoPuesto.NombreNivelesPuesto = null;
                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Warning, Summary = "", Detail = "Seleccione Cliente General" });
                await InvokeAsync(StateHasChanged);
            }

        }
                   

        /// <summary>
        /// Throws FormatException when the text is not a number after the separator swap, and
        /// throws on a null value at Replace.
        /// </summary>
        private decimal MyDecimalFormatConvert(string value)
        {
            string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // Replaces every '.' with the current culture's decimal separator, parses with that
            // culture, rounds to two places with "F2", then swaps ',' back to '.' and parses
            // invariantly. With a separator of ',', "12.345" becomes "12,345", parses to 12.345,
            // formats as "12,35" (F2 rounds half away from zero) and ends as 12.35m. The input
            // must use '.' as its only mark: a group separator such as "1,234.50" would have its
            // '.' replaced too and fail to parse.
            return decimal.Parse(decimal.Parse(value.Replace(".", decimalSeparator)).ToString("F2").Replace(",", "."), CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Same conversion as MyDecimalFormatConvert with the result widened to decimal?. The parse
        /// path always yields a number, and a null value throws at Replace.
        /// </summary>
        private decimal? MyDecimalFormatConvertNulleable(string value)
        {
            string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            return decimal.Parse(decimal.Parse(value.Replace(".", decimalSeparator)).ToString("F2").Replace(",", "."), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Declared async void because the form's submit event calls it. Validation failures are
        /// thrown as CustomException and shown as notifications; any other exception, such as a
        /// failed HTTP call, is shown as a notification too and the grid leaves its loading state.
        /// A 401 response is not sent to the login page the way it is in the loaders.
        /// </summary>
        public async void OnSubmit()
        {
            try
            {
                // A null Puesto becomes an empty string, so the name is sent but is not required.
                if (formNuevoPuesto.Puesto is null) formNuevoPuesto.Puesto = string.Empty;
                // The checks run in a fixed order and the first one to fail throws, so each submit
                // shows at most one message. Each check sets isFormValid to false before throwing.
                if (formNuevoPuesto.Evdania_NivelesPuestoId is null)
                {
                    isFormValid = false;
                    throw new CustomException("Seleccione un Nivel de puesto", "Campo Nivel de puesto.");
                }
                // Zero and negative daily wages are both rejected.
                if (formNuevoPuesto.SueldoDiario <= 0)
                {
                    isFormValid = false;
                    throw new CustomException("Ingrese un sueldo diario", "Campo sueldo diario.");
                }
                // Only null is rejected here, so an empty public name passes. The same holds for
                // FuncionesPublicas below.
                if (formNuevoPuesto.DescripcionPublica is null)
                {
                    isFormValid = false;
                    throw new CustomException("Ingrese una Nombre Público", "Campo Nombre Público");
                }
                if (formNuevoPuesto.FuncionesPublicas is null)
                {
                    isFormValid = false;
                    throw new CustomException("Ingrese Funciones del puesto", "Campo Funciones");
                }
                // Caja is required only for general clients 24 and 23, and only they keep it when
                // the request is sent.
                if (SelectedClienteGen.IdCatClienteGeneral == 24 || SelectedClienteGen.IdCatClienteGeneral == 23)
                {
                    if (formNuevoPuesto.Caja == null)
                    {
                        isFormValid = false;
                        throw new CustomException("Ingrese Caja del puesto", "Campo Caja");
                    }
                }


                // Reached only when every check above passed, so the following block always runs.
                isFormValid = true;

                if (isFormValid)
                {
                    // These three fields are overwritten with fixed values whatever the form held.
                    formNuevoPuesto.IdCatPuesto = 0;
                    formNuevoPuesto.Categoria = string.Empty;
                    formNuevoPuesto.incentivoFijoDiario = 0;

                    // A null flag means the user never touched that checkbox. It is stored as
                    // false with zero amounts. A checkbox turned on and then off instead arrives
                    // as false with null amounts, because the toggle methods set them that way,
                    // and it passes through unchanged.
                    if (formNuevoPuesto.Ayudas is null)
                    {
                        formNuevoPuesto.Ayudas = false;
                        formNuevoPuesto.AyudaDespensa = 0;
                        formNuevoPuesto.AyudaTransporteGasolina = 0;
                        formNuevoPuesto.AyudaTelefonia = 0;
                    }
                    if (formNuevoPuesto.Premios is null)
                    {
                        formNuevoPuesto.Premios = false;
                        formNuevoPuesto.PremioAsistencia = 0;
                        formNuevoPuesto.PremioPuntualidad = 0;
                    }
                    if (formNuevoPuesto.ApoyoAdicional is null)
                    {
                        formNuevoPuesto.ApoyoAdicional = false;
                        formNuevoPuesto.ApoyoAdicionalCant = 0;
                    }

                    if (formNuevoPuesto.PrimaDominical is null)
                    {
                        formNuevoPuesto.PrimaDominical = false;
                    }
                    // Every client except 24 and 23 has Caja cleared before sending.
                    if (SelectedClienteGen.IdCatClienteGeneral != 24 && SelectedClienteGen.IdCatClienteGeneral != 23)
                    {
                        formNuevoPuesto.Caja = string.Empty;
                    }

                    // The new position is sent inactive, with no activating user, stamped with the
                    // client's local time and the current user as creator.
                    formNuevoPuesto.IsActive = false;
                    formNuevoPuesto.IsActiveAt = DateTime.Now;
                    formNuevoPuesto.IsActiveByIdUsuario = 0;
                    formNuevoPuesto.CreatedByIdUsuario = Usr.usuario.IdUsuario;
                    formNuevoPuesto.CreatedAt = DateTime.Now;

                    isLoadingGrid = true;
                    Response rslt = null;
                    // Posts the prepared DTO. A 401 here falls into the generic status branch
                    // below and does not redirect.
                    HttpResponseMessage result = await _ServiceCatpuesto.createOrUpdatePuestoService(Usr.Token, formNuevoPuesto);
                    if (result.IsSuccessStatusCode)
                    {
                        rslt = JsonConvert.DeserializeObject<Response>((await result.Content.ReadAsStringAsync()));

                        if (rslt.Success)
                        {
                            // setNuevoPuestoForm runs while nuevoPuesto is still true, so it only
                            // clears the form and fetches no levels. Setting nuevoPuesto to false
                            // then closes the form. OnTabChange(0) reloads positions through
                            // getPuesto, which clears isLoadingGrid. OnTabChange is async void and
                            // not awaited, so the success notice can appear before the grid has
                            // reloaded.
                            selectedNivel = null;
                            formNuevoPuesto = new CatPuestoDto();
                            await setNuevoPuestoForm();
                            isLoading = false;
                            nuevoPuesto = false;
                            categoriaInvalida = true;
                            selectedIndex = 0;
                            OnTabChange(selectedIndex);
                            await InvokeAsync(StateHasChanged);
                            _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Success, Summary = "OK: ", Detail = rslt.Message });
                        }
                        else
                        {
                            // On a rejected post the form stays open with the user's entries, and
                            // only the loading state is cleared.
                            isLoadingGrid = false;
                            _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = rslt.Message });
                        }
                    }
                    else
                    {
                        isLoadingGrid = false;
                        _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = result.StatusCode.ToString(), Detail = result.ReasonPhrase });
                    }
                }
            }
            catch (CustomException ex)
            {
                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: " + ex.CustomSource, Detail = ex.Message });
            }
            catch (Exception ex)
            {
                isLoadingGrid = false;
                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: " + ex.Source, Detail = ex.Message });
            }
            // Re-renders after every outcome, including validation failures.
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Despite the name this acts as the open/close toggle for the new position form. The flag
        /// is flipped after setNuevoPuestoForm, which reads it to decide whether to fill in the
        /// account and levels.
        /// </summary>
        public async void OnInvalidSubmit()
        {
            selectedNivel = null;
            formNuevoPuesto = new CatPuestoDto();
            isFormValid = false;
            await setNuevoPuestoForm();
            // Trace from closed: the flag is false, so setNuevoPuestoForm fills the account and
            // loads levels, then the flag becomes true. From open: the flag is true, so the form
            // is only cleared, then the flag becomes false.
            nuevoPuesto = !nuevoPuesto;
            await InvokeAsync(StateHasChanged);
        }

        public string formatDinero(decimal? value)
        {
            // A null amount shows as "0.00", the same as zero.
            if (value!=null)
            {
                // value.ToString() uses the current culture. In a culture with a ',' separator,
                // 7.5 becomes "7,5", the '.' replace finds nothing, it parses to 7.5, formats as
                // "7,50" and is shown as "7.50".
                string valOperador = value.ToString();
                string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                // Same round trip as MyDecimalFormatConvert, producing text with '.' and exactly
                // two decimals whatever the current culture: 7.5 gives "7.50". The result is a string
                // for display and is not rounded back into the model.
                return decimal.Parse(valOperador.Replace(".", decimalSeparator)).ToString("F2").Replace(",", ".");
            }
            else 
                return "0.00";
        }

        /// <summary>
        /// Deshabilita o Habilita el Uso de Ayudas Economicas
        /// </summary>
        private async Task toogleAyudasEconomicas()
        {
            // Copies the checkbox into the form. Turning it off sets the three amounts to null,
            // and OnSubmit sends them as null because the flag is then false, not null.
            formNuevoPuesto.Ayudas = ayudas;
            if (ayudas == false)
            {
                formNuevoPuesto.AyudaDespensa = null;
                formNuevoPuesto.AyudaTransporteGasolina = null;
                formNuevoPuesto.AyudaTelefonia = null;
            }
        }

        /// <summary>
        /// Works on a grid row instead of the form. It flips the row's flag and, when the flag
        /// turns off, zeroes the amounts instead of nulling them. The row's flag must be non-null,
        /// because negating null gives null and .Value would then throw.
        /// </summary>
        private async Task toogleAyudasEconomicasPuesto(CatPuestoDto _puesto)
        {
            _puesto.Ayudas = !_puesto.Ayudas;
            if (!_puesto.Ayudas.Value)
            {
                _puesto.AyudaDespensa = 0;
                _puesto.AyudaTransporteGasolina = 0;
                _puesto.AyudaTelefonia = 0;
            }
        }

        /// <summary>
        /// Deshabilita o Habilita el Uso de Premios Economicos
        /// </summary>
        private async Task tooglePremiosEconomicos()
        {
            // Turning premiums off sets both amounts to null. OnSubmit keeps them that way,
            // because it only fills zeros when the flag itself is null.
            formNuevoPuesto.Premios = premios;
            if (premios == false)
            {
                formNuevoPuesto.PremioAsistencia = null;
                formNuevoPuesto.PremioPuntualidad = null;
            }
        }

        /// <summary>
        /// Row variant of the premium toggle. It zeroes both amounts when the flag turns off and
        /// needs a non-null flag for .Value.
        /// </summary>
        private async Task tooglePremiosEconomicosPuesto(CatPuestoDto _puesto)
        {
            _puesto.Premios = !_puesto.Premios;
            if (!_puesto.Premios.Value)
            {
                _puesto.PremioPuntualidad = 0;
                _puesto.PremioAsistencia = 0;
            }
        }

        /// <summary>
        /// Deshabilita o Habilita el Uso de Apoyo Adicional
        /// </summary>
        private async Task toogleAyudasAdicional()
        {
            // Turning extra support off sets its amount to null. A flag left untouched stays null
            // until OnSubmit sets it to false with a zero amount.
            formNuevoPuesto.ApoyoAdicional = ayudaAdicional;
            if (ayudaAdicional == false)
            {
                formNuevoPuesto.ApoyoAdicionalCant = null;
            }
        }

        /// <summary>
        /// Row variant of the extra support toggle. It zeroes the amount when turned off and needs
        /// a non-null flag.
        /// </summary>
        private async Task toogleAyudasAdicionalPuesto(CatPuestoDto _puesto)
        {
            _puesto.ApoyoAdicional = !_puesto.ApoyoAdicional;
            if (!_puesto.ApoyoAdicional.Value)
            {
                _puesto.ApoyoAdicionalCant = 0;
            }
        }

        /// <summary>
        /// Deshabilita o Habilita cla Prima Dominical Prestaciones de Ley
        /// </summary>
        private async Task tooglePrimaDominical()
        {
            // Sunday premium has no amount, so only the flag is copied.
            formNuevoPuesto.PrimaDominical = primaDominical;
        }

        private async Task tooglePrimaDominicalPuesto(CatPuestoDto _puesto)
        {
            _puesto.PrimaDominical = !_puesto.PrimaDominical;
        }

        #endregion

        /// <summary>
        /// Index 0 reloads positions and index 1 reloads requested positions. Any other index does
        /// nothing. The index is passed through as the loaders' args. Because this is async void,
        /// callers such as OnSubmit cannot wait for the reload.
        /// </summary>
        private async void OnTabChange(int index)
        {
            switch (index)
            {
                case 0:
                    await getPuesto(index);
                    break;
                case 1:
                    await getSolicitudesPuestos(index);
                    break;
            }
        }



    }
}
