using ControlRH.Client.Services;
using ControlRH.Shared.Dto;
using ControlRH.Shared.Roles;
using ControlRH.Shared.Tools;
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using Radzen;
using Radzen.Blazor;
using System.Net;
using static System.Net.WebRequestMethods;
using ControlRH.Shared.LoginDtos;
using System.ComponentModel.DataAnnotations;
using System.Globalization;

namespace ControlRH.Client.Components
{
    public partial class FormatoConservarColab
    {
        [Inject] private NotificationService _NotificationService { get; set; }
        [Inject] IServiceActivaciones _ServiceActivaciones { get; set; }
        [Inject] IServicePuestoActivacion _ServicePuestoActivacion { get; set; }
        [Inject] private NavigationManager NavManager { get; set; }
        [Inject] DialogService _DialogService { get; set; }
        [Inject] private TooltipService _TooltipService { get; set; }
        private RadzenSteps StepsRetenerColabs;
        private IEnumerable<PuestoActivacionDto> _personal2Retain; //lista colabs a retenere
        private IEnumerable<PuestoActivacionDto> _personal2Bajas; //lista colabs a cancelar
        private List<PuestoActivacionDto> _personal2RetainList; //lista colabs a retener -> list
        private List<PuestoActivacionDto> _personal2RetainListOriginal = new List<PuestoActivacionDto>();//lista origianl para calcular limite para validar vacantes
        private List<PuestoActivacionDto> _personal2RetainFilteredList = new List<PuestoActivacionDto>();
        List<PuestoActivacionDto> _personalAlreadyAssign = new List<PuestoActivacionDto>(); //colabs que se ya se han asignado
        List<PuestoActivacionDto> Data4Asignaciones = new List<PuestoActivacionDto>();//solo vacantes
        private RadzenDataGrid<PuestoActivacionDto> gridAsignaciones; //grid de asignaciones

        private bool isLoading = true;
        [Parameter] public UsuarioPODto Usr { get; set; }
        [Parameter] public ActivacionDto _activacionInForm { get; set; }
        [Inject] IServiceSolicitudBaja _ServiceSolicitudBaja { get; set; }
        int? idActivacionFolio;
        bool isValidActivacion = false;
        bool[] stepComplete = new bool[5] { false, false, false, false, false };
        List<PuestoActivacionDto> _personalInActivacion = new List<PuestoActivacionDto>();//personal en activacion, -> donde se almacenaran los colabs
        CultureInfo mxCulture = new CultureInfo("es-MX");

        protected async override Task OnInitializedAsync()
        {
            isLoading = true;
            Response responseApi = null;
            // Loads everyone in the activation being closed. Only employees with status Asignado
            // are candidates, so vacant or otherwise-marked positions never reach the pick list.
            HttpResponseMessage httpResponse = await _ServicePuestoActivacion.getPersonalActivacion(Usr.Token, _activacionInForm.IdActivacion.Value);

            if (httpResponse.IsSuccessStatusCode)
            {
                responseApi = JsonConvert.DeserializeObject<Response>(await httpResponse.Content.ReadAsStringAsync());
                if (responseApi.Success)
                {
                    _personalInActivacion = JsonConvert.DeserializeObject<List<PuestoActivacionDto>>(responseApi.Data.ToString());

                    //aqui su logica 
                    _personal2Bajas = _personalInActivacion.Where(p => p.IdCatEstatusPuestoActivacion == (int)PuestoActivacionEstatus.Asignado);
                    // This copy exists only to size the Confirmar check. It is replaced by the
                    // actual selection in checkStep1 once step 1 is passed.
                    _personal2RetainListOriginal = _personalInActivacion.Where(p => p.IdCatEstatusPuestoActivacion == (int)PuestoActivacionEstatus.Asignado).ToList();

                    // With no assigned employees there is nothing to keep or terminate, so the
                    // dialog closes right away.
                    if (_personal2Bajas.Count() < 1) //agregar validacion si no se querran dar bajas
                    {
                        _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = "No existen colaboradores activos en esta activacion." });
                        _DialogService.Close();
                    }
                    await InvokeAsync(StateHasChanged);
                }
                else
                {
                    _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = responseApi.Message });
                }
            }
            else if (httpResponse.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                NavManager.NavigateTo("/Login", false);
            }
            else
            {
                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = httpResponse.StatusCode.ToString(), Detail = httpResponse.ReasonPhrase });
            }
            isLoading = false;
        }
        /// <summary>
        /// Only leaving step 1 needs validation. The other steps do their work through their own
        /// buttons.
        /// </summary>
        private async void OnChangeStepsForm(int index)
        {
            switch (index)
            {
                case 1: //ir al paso 2
                    checkStep1(); //validamos seleccion 
                    break;
                case 2: //ir al paso 3
                        //plantillildo del table sera en el evento al clickear el buton
                    break;
                case 3:
                    break;
                case 4:
                    break;
            }
        }

        /// <summary>
        /// Gatekeeper for step 2. At least one employee must be kept; otherwise step 2 stays
        /// disabled and the steps return to index 0.
        /// </summary>
        public async void checkStep1()
        {
            try
            {
                if (_personal2Retain is null || _personal2Retain.Count() <= 0)
                {
                    stepComplete[1] = false;
                    throw new CustomException("Debe seleccionar al menos un colaborador a conservar, o cancelar la operación.");
                }

                // Working list that shrinks as employees are placed into vacancies. Its entries
                // feed the per-row dropdown.
                _personal2RetainList = _personal2Retain.ToList();
                // Confirmar is enabled only when every employee selected here has been placed,
                // that is, when this count equals _personalAlreadyAssign's count.
                _personal2RetainListOriginal = _personal2Retain.ToList();
                stepComplete[1] = true;
                StepsRetenerColabs.SelectedIndex = 1;
                StateHasChanged();

            }
            catch (CustomException ex)
            {
                StepsRetenerColabs.SelectedIndex = 0;
                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: " + ex.CustomSource, Detail = ex.Message });

            }
        }

        private async void cancelarForm()
        {
            _DialogService.Close();
        }

        /// <summary>
        /// Loads the target activation typed by folio. The search button stays disabled for an
        /// empty value, zero, or the activation being closed.
        /// </summary>
        public async Task buscarInfoActivacion()
        {
            try
            {
                Response responseApi = null;
                HttpResponseMessage httpResponse = await _ServicePuestoActivacion.getPuestosVacantesInActivacion(Usr.Token, idActivacionFolio.Value);

                if (httpResponse.IsSuccessStatusCode)
                {
                    responseApi = JsonConvert.DeserializeObject<Response>(await httpResponse.Content.ReadAsStringAsync());
                    if (responseApi.Success)
                    {
                        Data4Asignaciones = JsonConvert.DeserializeObject<List<PuestoActivacionDto>>(responseApi.Data.ToString());

                        // Only vacant positions can receive kept employees, so occupied positions
                        // are dropped from the grid.
                        Data4Asignaciones = Data4Asignaciones.Where(o => o.IdCatEstatusPuestoActivacion == (int)PuestoActivacionEstatus.Vacante).ToList(); //solo mostraremos vacantes

                        //aqui se calcula la diferencia y si es permitido continuar con la operacion
                        //en caso de que se haya seleccionado mas personal a conservar que vacantes en la activacion
                        if (Data4Asignaciones.Count < _personal2RetainList.Count)
                        {
                            // isValidActivacion controls whether the "Cubrir Vacante" button is
                            // rendered on each row.
                            isValidActivacion = false;
                            _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = $"La activacion seleccionada no tiene suficientes vacantes" });
                            return;
                        }
                        isValidActivacion = true;

                    }
                    else
                    {
                        _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = responseApi.Message });
                    }
                }
                else if (httpResponse.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                    NavManager.NavigateTo("/Login", false);
                }
                else
                {
                    _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = httpResponse.StatusCode.ToString(), Detail = httpResponse.ReasonPhrase });
                }
            }
            catch (Exception exx)
            {
                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: " + exx.Source, Detail = exx.Message });
            }
        }
        public async Task OnUpdateRow(PuestoActivacionDto _puesto)
        {
        }
        /// <summary>
        /// Opens a vacancy for editing with a dropdown limited to not-yet-placed employees of the
        /// same Categoria.
        /// </summary>
        public async Task EditRow(PuestoActivacionDto _puesto)
        {
            _personal2RetainFilteredList = _personal2RetainList.Where(o => o.Categoria == _puesto.Categoria).ToList();

            // A row that already holds someone gets that person added back, so the dropdown can
            // still show and keep the current value.
            if (_puesto.NoEmpleado.HasValue) //si este ya ha sido agregado
            {
                var currentPersonal = _personalAlreadyAssign.Find(c => c.NoEmpleado == _puesto.NoEmpleado);
                _personal2RetainFilteredList.Add(currentPersonal);
            }

            // An empty list only warns; the row still opens in edit mode.
            if (_personal2RetainFilteredList.Count < 1)
            {
                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Warning, Summary = "Error: ", Detail = "No ha seleccionado colaboradores con la categoria de esta vacante." });
            }
            await gridAsignaciones.EditRow(_puesto);

        }

        /// <summary>
        /// The dropdown has already written the chosen NoEmpleado into the row. A row saved before
        /// still holds its occupant's Rfcpersonal, and that occupant first goes back to the pending
        /// list. The chosen employee is then moved from the pending list to the placed list, so
        /// they cannot be offered for another vacancy.
        /// </summary>
        public async Task SaveRow(PuestoActivacionDto _puesto)
        {
            var anterior = _personalAlreadyAssign.Find(c => _puesto.Rfcpersonal != null && c.Rfcpersonal == _puesto.Rfcpersonal);
            if (anterior != null && _personalAlreadyAssign.Remove(anterior))
                _personal2RetainList.Add(anterior);
            var elegido = _personal2RetainList.Find(c => c.NoEmpleado == _puesto.NoEmpleado);
            if (elegido is null) //no se eligio colaborador
                return;
            _personalAlreadyAssign.Add(elegido);
            _personal2RetainList.Remove(elegido);

            // Copies the employee's personal data onto the vacancy. This is what later gets sent
            // to assignPersonalService.
            _puesto.NoEmpleado = elegido.NoEmpleado; //aqui su asigna
            _puesto.NombresPersonal = elegido.NombresPersonal;
            _puesto.ApaternoPersonal = elegido.ApaternoPersonal;
            _puesto.AmaternoPersonal = elegido.AmaternoPersonal;
            _puesto.FechaNacimientoPersonal = elegido.FechaNacimientoPersonal;
            _puesto.DomicilioPersonal = elegido.DomicilioPersonal;
            _puesto.CodigoPostal = elegido.CodigoPostal;
            _puesto.CveImssPesonal = elegido.CveImssPesonal;
            _puesto.Rfcpersonal = elegido.Rfcpersonal;
            _puesto.Telefono = elegido.Telefono;
            _puesto.Telefono2 = elegido.Telefono2;
            _puesto.TotalHijos = elegido.TotalHijos;
            _puesto.CreditoInfonavit = elegido.CreditoInfonavit;
            _puesto.Email = elegido.Email;

            _puesto.IdCatEstatusPuestoActivacion = (int)PuestoActivacionEstatus.Asignado;
            _puesto.FechaEstatus = DateTime.Now;

            await gridAsignaciones.UpdateRow(_puesto);
        }

        /// <summary>
        /// A row whose Rfcpersonal is still null was never saved. Any NoEmpleado on it came only
        /// from the dropdown and is cleared so the row shows as vacant again. A saved row gets back
        /// the NoEmpleado of the occupant its Rfcpersonal names.
        /// </summary>
        public async Task CancelEdit(PuestoActivacionDto _puesto)
        {
            if (_puesto.NoEmpleado.HasValue)
            {
                if (_puesto.Rfcpersonal is null)
                    _puesto.NoEmpleado = null; //tengo que quitar el no empleado
                else
                    _puesto.NoEmpleado = _personalAlreadyAssign.Find(c => c.Rfcpersonal == _puesto.Rfcpersonal).NoEmpleado;

            }
            gridAsignaciones.CancelEditRow(_puesto);

        }
        /// <summary>
        /// Reverse of SaveRow. The occupant its Rfcpersonal names, if the row was saved, goes back
        /// to the pending list, and the position returns to Vacante with all personal fields cleared.
        /// </summary>
        public async Task DeleteRow(PuestoActivacionDto _puesto)
        {
            var oldUpdateAsigned = _personalAlreadyAssign.Find(c => _puesto.Rfcpersonal != null && c.Rfcpersonal == _puesto.Rfcpersonal);
            if (oldUpdateAsigned != null)
                _personal2RetainList.Add(oldUpdateAsigned);
            _personalAlreadyAssign.Remove(oldUpdateAsigned);

            _puesto.NoEmpleado = null; //aqui su asigna
            _puesto.NombresPersonal = null;
            _puesto.ApaternoPersonal = null;
            _puesto.AmaternoPersonal = null;
            _puesto.FechaNacimientoPersonal = null;
            _puesto.DomicilioPersonal = null;
            _puesto.CodigoPostal = null;
            _puesto.CveImssPesonal = null;
            _puesto.Rfcpersonal = null;
            _puesto.Telefono = null;
            _puesto.Telefono2 = null;
            _puesto.TotalHijos = null;
            _puesto.CreditoInfonavit = null;
            _puesto.Email = null;

            _puesto.IdCatEstatusPuestoActivacion = (int)PuestoActivacionEstatus.Vacante;
            _puesto.FechaEstatus = DateTime.Now;
            await gridAsignaciones.UpdateRow(_puesto);
        }

        /// <summary>
        /// Order matters. Kept employees are assigned to their new positions first, then the rest
        /// are terminated in bulk, and finally the original activation is cancelled.
        /// </summary>
        public async Task saveRetainColabsyBajas() //aqui los guardaras en la base de datos
        {
            try
            {
                isLoading = true;
                //estas son las asignaciones
                List<PuestoActivacionDto> puestosasignados = Data4Asignaciones.Where(o => o.NoEmpleado.HasValue == true).ToList();

                int limit = puestosasignados.Count();
                int index = 0;
                do
                {
                    HttpResponseMessage httpResponse = await _ServicePuestoActivacion.assignPersonalService(Usr.Token, puestosasignados[index]);
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        // The index only advances on a successful response. A failed request stops
                        // the save before the terminations and the cancellation, and leaves the
                        // dialog open.
                        index++;
                    }
                    else
                    {
                        _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = httpResponse.StatusCode.ToString(), Detail = httpResponse.ReasonPhrase });
                        return;
                    }
                } while (index < limit);
                //---------------------------estas son las bajas
                if (_personal2Bajas?.Count() > 0)
                {
                    // This holds what is left on the pick list source side, meaning everyone not
                    // chosen to be kept. The pick list leaves it null once everyone is kept.
                    if (!await _ServiceSolicitudBaja.RealizaBajaMasivaAsync(_personal2Bajas.ToList(), Usr.Token))
                    {
                        _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = "No se lograron realizar las bajas" });
                        return;
                    }
                }

                //aqui sera done
                HttpResponseMessage httpResponseActivacion = await _ServiceActivaciones.cancelActivacionService(Usr.Token, _activacionInForm);
                if (httpResponseActivacion.IsSuccessStatusCode)
                {
                    _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Success, Summary = "Exito: ", Detail = "Los cambios han sido realizados" });
                    // The dialog closes only when cancelling the activation succeeds. Any
                    // exception also closes it, after the error is shown.
                    _DialogService.Close(); //cerramos dialogo de forma correcta y recargamos actiavaciones
                }
                else
                {
                    _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = httpResponseActivacion.StatusCode.ToString(), Detail = httpResponseActivacion.ReasonPhrase });
                }
            }
            catch (Exception error)
            {
                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: " + error.Source, Detail = error.Message });
                _DialogService.Close(); //cerramos dialogo con error recargamos la pagina
            }
            finally
            {
                isLoading = false;
            }
        }

        public void ShowTooltip(ElementReference elementReference, TooltipOptions options) => _TooltipService.Open(elementReference, options.Text, options);

    }

}
