/*
 * Drives a multi-step form for requesting an employee's termination, filling the FormatoBajaDto
 * passed in by the parent. Initialization must run in order: the logged-in user is read from local
 * storage first because its Token is passed to each service call below, then the requester's data
 * and the list of termination types are loaded. Searching an employee fills the departing person's
 * name, position and key, while three cascading dropdowns narrow type, motive and sub-motive. The
 * step methods validate the DTO and local fields before advancing the stepper and record progress
 * in stepComplete.
 */
using Blazored.LocalStorage;
using ControlRH.Client.Components;
using ControlRH.Client.Services;
using ControlRH.Shared.Dto;
using ControlRH.Shared.LoginDtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Newtonsoft.Json;
using Radzen;
using Radzen.Blazor;
using System;
using System.Threading.Tasks;

namespace ControlRH.Client.Pages.SolitudBaja {
    public partial class FormularioBaja : ComponentBase {
        [Inject]
        private DialogService DialogService { get; set; }
        [Inject]
        private IServiceCatTerminaciones serviceCatTerminaciones { get; set; }
        [Inject]
        private IServiceSolicitudBaja serviceSolicitudBaja { get; set; }
        [Inject]
        private IServiceCatTipoBaja serviceCatTipoBaja { get; set; }
        [Inject]
        private IServiceCatMotivoBaja serviceCatMotivoBaja { get; set; }
        [Inject]
        private IServiceGClave serviceGClave { get; set; }
        [Inject]
        private IServicePuestoActivacion servicePuestoActivacion { get; set; }

        [Parameter, EditorRequired]
        public FormatoBajaDto FormatoBajaDto { get; set; }
        [Parameter, EditorRequired]
        public EventCallback OnValidSubmit { get; set; }
        [Parameter]
        public string? NumeroEmpleado { get; set; }

        [Inject]
        private ILocalStorageService localStorage { get; set; }

        private EditContext editContext;

        protected override async Task OnInitializedAsync() {
            // The EditContext wraps the same DTO instance, so values written by the methods below
            // land in the model the form edits.
            editContext = new(FormatoBajaDto);
            // Convert.ToInt32 turns a null parameter into 0, which ValidaStepDos later treats as a
            // missing employee number; a non-numeric string throws here.
            VerificaParametroNoEmpleado(NumeroEmpleado);
            // Must finish before ObtieneTipoTerminacion, which reads Usr.Token.
            await ObtieneUsuarioLoggeado();
            await ObtieneTipoTerminacion();
        }

        /// <summary>
        /// Number used for the search; numeroEmpleado below holds the number actually found and
        /// stays 0 until a search succeeds.
        /// </summary>
        private int noEmpleado;
        private UsuarioPODto Usr;
        private RadzenSteps RadStep;
        /// <summary>
        /// step1 and step2 keep the last validation result and gate steps three and four in
        /// OnChangeStep.
        /// </summary>
        private bool IsStepComplete;
        private bool step1;
        private bool step2;
        private RadzenDropDown<CatTipoBajaDto> TiposDrpDwn;
        private RadzenDropDown<CatMotivoBajaDto> MotivosDrpDwn;
        private RadzenDropDown<CatTipoTerminacionDto> TerminacionDrpDwn;
        private RadzenDropDown<CatTerminacionMotivoDto> TerminacionMotivoDrpDwn;
        private RadzenDropDown<CatTerminacionSubMotivoDto> TerminacionSubMotivoDrpDwn;
        private int numeroEmpleado;
        /// <summary>
        /// Kept apart from the DTO and copied into it only when step two passes.
        /// </summary>
        private string justificacionBaja;
        private string gclave;

        #region Edita Buscar Empleado

        public async Task BtnBuscaEmpleado() {
            ShowBusyDialog();
            try {
                puestoActivacionBajaDto = await servicePuestoActivacion.BuscaEmpleadoPuestoActivacionAsync(noEmpleado, Usr.Token);
                // The real termination date is reset to today on every search, whether or not the
                // employee is found.
                FormatoBajaDto.FechaBajaReal = DateTime.Today;
                if (puestoActivacionBajaDto == null) {
                    NotificacionFormularioBaja(NotificationSeverity.Warning, "¡Atención!", "No se encontró al empleado");
                    // Clearing numeroEmpleado makes ValidaStepDos reject step two until a later
                    // search succeeds; GClave is not cleared here.
                    numeroEmpleado = 0;
                    FormatoBajaDto.NombrePersonalBaja = "";
                    FormatoBajaDto.FechaBajaReal = DateTime.Today;
                    FormatoBajaDto.PuestoBaja = "";
                } else {
                    NotificacionFormularioBaja(NotificationSeverity.Success, "¡Éxito!", "Empleado encontrado");
                    numeroEmpleado = puestoActivacionBajaDto.NoEmpleado.Value;
                    // Name parts are joined with single spaces; a null part leaves an empty gap
                    // instead of throwing.
                    FormatoBajaDto.NombrePersonalBaja = puestoActivacionBajaDto.NombresPersonal + " " + puestoActivacionBajaDto.APaternoPersonal + " " + puestoActivacionBajaDto.AMaternoPersonal;
                    FormatoBajaDto.PuestoBaja = puestoActivacionBajaDto.Puesto;
                    // The key is the base GCLAVE followed by the consecutive number padded to five
                    // digits, e.g. consecutive 42 gives the suffix "00042".
                    FormatoBajaDto.GClave = puestoActivacionBajaDto.GCLAVE + Convert.ToInt32(puestoActivacionBajaDto.consecutivo_GCLAVE).ToString("D5");
                }
            } catch (Exception e) {
                // A failed search is reported and the busy dialog below is still closed.
                NotificacionFormularioBaja(NotificationSeverity.Error, "¡Error!", "Hubo un problema. Recargue página");
            }
            DialogService.Close();
        }

        private async Task ObtieneUsuarioLoggeado() {
            ShowBusyDialog();
            // The user is stored as a JSON string under "Usr"; this read and parse sit outside the
            // try, so only errors from the requester lookup become notifications.
            var usuario = await localStorage.GetItemAsync<string>("Usr");

            Usr = JsonConvert.DeserializeObject<UsuarioPODto>(usuario);

            int num = Usr.usuario.NoEmpleado;
            try {
                var solicitante = await serviceSolicitudBaja.BuscaEmpleadoAsync(num, Usr.Token);
                if (solicitante != null) {
                    // FechaSolicitudBaja is set only when the requester is found, so if the DTO
                    // arrived without a date, step one fails its check.
                    FormatoBajaDto.Unidad = solicitante.Costos_D;
                    FormatoBajaDto.NombreSolicitante = solicitante.Nombre + " " + solicitante.Paterno + " " + solicitante.Materno;
                    FormatoBajaDto.FechaSolicitudBaja = DateTime.Today;
                    FormatoBajaDto.PuestoSolicitante = solicitante.Puesto;
                    NotificacionFormularioBaja(NotificationSeverity.Success, "¡Éxito!", "Empleado encontrado");
                } else {
                    NotificacionFormularioBaja(NotificationSeverity.Warning, "¡Atención!", "No se encontró al empleado");
                }
            } catch (Exception e) {
                NotificacionFormularioBaja(NotificationSeverity.Error, "¡Error!", "Hubo un problema. Recargue página");
            }
            DialogService.Close();
        }
        #endregion

        #region edita formato baja

        private void GuardarValorTerminacionSubMotivo(object valor) {
            // Copies the id from the current sub-motive selection field, not from the argument.
            FormatoBajaDto.IdCatTerminacionSubMotivo = catTerminacionSubMotivoDto.IdCatTerminacionSubMotivo;
        }
        #endregion
        #region Manejor de Botones

        public async void ValidaStepUno() {
            // DateTime.MinValue is the default of an unset date, so this is the "not filled" test.
            if (FormatoBajaDto.FechaSolicitudBaja == DateTime.MinValue) {
                step1 = false;
                await NotificacionValidacion("Fecha Solicitud Baja", "Solicitante de la Baja");
            } else {
                step1 = true;
                // stepComplete is indexed by the step being entered, matching the value given to
                // RadStep.SelectedIndex.
                stepComplete[1] = true;
                RadStep.SelectedIndex = 1;
                StateHasChanged();
            }
        }

        public async void ValidaStepDos() {
            // Checks run top to bottom and only the first failing field is reported. Both numbers
            // must be nonzero: a typed number whose search found nobody leaves numeroEmpleado at 0
            // and stops at the second check.
            if (noEmpleado == 0) {
                step2 = false;
                await NotificacionValidacion("Número Empleado", "Personal para Baja");
            } else if (numeroEmpleado == 0) {
                step2 = false;
                await NotificacionValidacion("Número Empleado", "Personal para Baja");
            } else if (FormatoBajaDto.NombrePersonalBaja == null || FormatoBajaDto.NombrePersonalBaja == "") {
                step2 = false;
                await NotificacionValidacion("Nombre Personal Baja", "Personal para Baja");
            } else if (FormatoBajaDto.FechaBajaReal == DateTime.MinValue) {
                step2 = false;
                await NotificacionValidacion("Fecha de Baja Real", "Personal para Baja");
            } else if (FormatoBajaDto.PuestoBaja == null || FormatoBajaDto.PuestoBaja == "") {
                step2 = false;
                await NotificacionValidacion("Puesto Baja", "Personal para Baja");
            } else if (catTerminacionSubMotivoDto.IdCatTerminacionSubMotivo == 0) {
                step2 = false;
                await NotificacionValidacion("Motivo de Baja", "Personal para Baja");
            } else if (justificacionBaja == null || justificacionBaja == "") {
                step2 = false;
                await NotificacionValidacion("Justificacion Baja", "Personal para Baja");
            } else {
                // The DTO receives the number returned by the search, not the typed one.
                FormatoBajaDto.NumeroEmpleado = numeroEmpleado;
                FormatoBajaDto.JustificacionBaja = justificacionBaja;
                step2 = true;
                stepComplete[2] = true;
                RadStep.SelectedIndex = 2;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Steps three and four carry no checks of their own; they only mark progress and move the
        /// stepper.
        /// </summary>
        public void ValidaStepTres() {
            stepComplete[3] = true;
            RadStep.SelectedIndex = 3;
            StateHasChanged();
        }
        public void ValidaStepCuatro() {
            stepComplete[4] = true;
            RadStep.SelectedIndex = 4;
            StateHasChanged();
        }

        /// <summary>
        /// Moving to a later step reruns every earlier check in order, so jumping ahead still shows
        /// warnings for any earlier step left incomplete; steps three and four are entered only
        /// when the first two checks pass, otherwise the stepper stays on the failed step.
        /// </summary>
        public async void OnChangeStep(int step) {
            // ValidaStepUno and ValidaStepDos are async void, but NotificacionValidacion never
            // awaits anything, so they run to the end synchronously and step1 and step2 are
            // already updated when read below.
            switch (step) {
                case 1:
                    ValidaStepUno();
                    break;
                case 2:
                    ValidaStepUno();
                    ValidaStepDos();
                    break;
                case 3:
                    ValidaStepUno();
                    ValidaStepDos();
                    if (step1 && step2) ValidaStepTres();
                    break;
                case 4:
                    ValidaStepUno();
                    ValidaStepDos();
                    if (step1 && step2) {
                        ValidaStepTres();
                        ValidaStepCuatro();
                    }
                    break;
            }
            StateHasChanged();
        }
        #endregion

        #region Tipo Terminacion, Motivo y SubMotivo
        private async Task ObtieneTipoTerminacion() {
            catTipoTerminacionDtoLista = await serviceCatTerminaciones.ObtieneListadoTipoTerminacion(Usr.Token);
        }

        private async Task ObtieneValorTipoTerminacion(object valor) {
            // Resetting the selected motive before loading the new list keeps a motive from the
            // previous type from staying selected; the sub-motive selection is left as it was.
            catTerminacionMotivoDto = new();
            catTerminacionMotivoDtoLista = await serviceCatTerminaciones.ObtieneListaTerminacionMotivoPorId(catTipoTerminacionDto.IdCatTipoTerminacion, Usr.Token);
        }

        private async Task ObtieneValorTerminacionMotivo(object valor) {
            // Likewise resets the sub-motive selection, which also makes the sub-motive check in
            // ValidaStepDos fail until a new one is picked.
            catTerminacionSubMotivoDto = new();
            catTerminacionSubMotivoDtoLista = await serviceCatTerminaciones.ObtieneListadoTerminacionSubMotivoPorId(catTerminacionMotivoDto.IdCatTerminacionMotivo, Usr.Token);
        }
        #endregion Tipo Terminacion, Motivo y SubMotivo
        #region Metodos
        private void VerificaParametroNoEmpleado(string numeroEmpleado) {
            noEmpleado = Convert.ToInt32(numeroEmpleado);
        }

        /// <summary>
        /// The warning reads "&lt;step&gt;: El campo '&lt;campo&gt;' debe ser llenado" and shows
        /// for 3000 ms.
        /// </summary>
        private async Task NotificacionValidacion(string campo, string step) {
            var msgWarning = new NotificationMessage {
                Severity = NotificationSeverity.Warning,
                Summary = "¡Alto!",
                Detail = step + ": El campo '" + campo + "' debe ser llenado",
                Duration = 3000
            };
            NotificationService.Notify(msgWarning);
        }

        /// <summary>
        /// General result messages stay 5000 ms, longer than the validation warnings.
        /// </summary>
        private void NotificacionFormularioBaja(NotificationSeverity severity, string summary, string detail) {
            var mensaje = new NotificationMessage {
                Severity = severity,
                Summary = summary,
                Detail = detail,
                Duration = 5000
            };
            NotificationService.Notify(mensaje);
        }

        private async Task ShowBusyDialog() {
            // Radzen's OpenAsync task completes only when the dialog closes, so callers start the
            // loader without waiting and close it with DialogService.Close() after their own work;
            // Esc cannot dismiss it.
            await DialogService.OpenAsync<Loader>("", null, new DialogOptions() { ShowTitle = false, Style = "min-height:auto;min-width:auto;width:auto", CloseDialogOnEsc = false });
        }

        #endregion Metodos
    }
}
