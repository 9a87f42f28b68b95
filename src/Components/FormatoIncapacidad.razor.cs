/*
 * Code-behind for a Blazor dialog that turns a position on an activation into a removal request
 * for incapacity. The user gives reasons, types another activation folio, and picks a GClave
 * vacancy from that activation. The three validate and lookup methods record each check in
 * validaciones. guardarIncapacidad then sends an edited copy of the position to the server and
 * closes the dialog with the server's version. Cancelling, and every failure path, close the
 * dialog with null instead.
 */
using ControlRH.Client.Services;
using ControlRH.Shared.Dto;
using ControlRH.Shared.Roles;
using Microsoft.AspNetCore.Components;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Radzen;
using Radzen.Blazor;
using Microsoft.AspNetCore.Components.Web;
using ControlRH.Shared.LoginDtos;
using ControlRH.Shared.Tools;
using System.Net;
using System.Linq.Expressions;

namespace ControlRH.Client.Components
{
    public partial class FormatoIncapacidad : ComponentBase
    {

        [Inject]
        private NotificationService _NotificationService { get; set; }

        [Inject]
        private IServiceActivaciones _ServiceActivaciones { get; set; }
        [Inject]
        private IServicePuestoActivacion _ServicePuestoActivacion { get; set; }
        [Inject]
        private NavigationManager NavManager { get; set; }
        [Inject]
        private DialogService _DialogService { get; set; }
        [Inject]
        private TooltipService _TooltipService { get; set; }

        [Parameter]
        public UsuarioPODto Usr { get; set; }

        [Parameter]
        public PuestoActivacionDto puesto4incapacidad { get; set; }
        /// <summary>
        /// Its IdActivacion is the one folio getGCLAVESActivacion refuses, along with an empty
        /// folio.
        /// </summary>
        [Parameter]
        public ActivacionDto _activacionOrigen { get; set; }

        [Inject]
        private IServiceSolicitudBaja _ServiceSolicitudBaja { get; set; }


        /// <summary>
        /// Starts true so the first render shows loading until OnInitializedAsync has built the
        /// working copy.
        /// </summary>
        private bool isLoading = true;
        private PuestoActivacionDto puestoInForm = new PuestoActivacionDto();
        /// <summary>
        /// Replaced as a whole on each successful folio lookup and never appended to.
        /// </summary>
        List<VacanteDto> _vacantesActivacion = new List<VacanteDto>();
        /// <summary>
        /// Starts as an empty object so guardarIncapacidad can read GCLAVECompleta before any pick
        /// without dereferencing null.
        /// </summary>
        private VacanteDto selectedGclave = new VacanteDto();
        /// <summary>
        /// If still null at save time, the concatenation simply leaves the text after "Folio: "
        /// empty.
        /// </summary>
        private int? idActivacion4Cubrir;
        private bool isFolioCargando = false;
        bool[] validaciones = new bool[3]; // 0-->Motivos porBaja. 1-->Activacion 4 Cubrir 2-->GClaves Seleccionadas

        protected override async Task OnInitializedAsync()
        {
            isLoading = true;
            // puestoInForm is a copy of the parameter, so clearing Observaciones and later edits
            // in guardarIncapacidad leave the caller's puesto4incapacidad as it was.
            puestoInForm = JsonConvert.DeserializeObject<PuestoActivacionDto>(JsonConvert.SerializeObject(puesto4incapacidad));
            // Cleared so the reasons box starts blank and the save step wraps only what the user
            // typed.
            puestoInForm.Observaciones = string.Empty;
            isLoading = false;
        }

        private async Task cancelarIncapacidad()
        {
            // A null result is also what every failure path returns, so a caller cannot tell
            // cancel from error by the result alone.
            _DialogService.Close(null);
        }

        private async Task guardarIncapacidad()
        {

            isLoading = true;
            puestoInForm.IdCatEstatusPuestoActivacion = (int)PuestoActivacionEstatus.SolicitudBaja; // -->SOLICITUD BAJA
            // For example, reasons "Reposo", folio 42 and GClave "X1" give "Motivos: Reposo,Folio:
            // 42,GClave: X1".
            puestoInForm.Observaciones = "Motivos: " + puestoInForm.Observaciones + ",Folio: " + idActivacion4Cubrir + ",GClave: " + selectedGclave.GCLAVECompleta;
            // Requires Usr.usuario to be set; the same Usr supplies the token for the call below.
            puestoInForm.IdUsuarioEstatusBy = Usr.usuario.IdUsuario;
            puestoInForm.FechaEstatus = DateTime.Now;
            Response _response = null;

            var response = await _ServicePuestoActivacion.updatePuestoService(Usr.Token, puestoInForm);
            if (response.IsSuccessStatusCode)
            {
                _response = JsonConvert.DeserializeObject<Response>(await response.Content.ReadAsStringAsync());
                if (_response.Success == true)
                {
                    // The server's copy replaces the local one, so the dialog hands back what was
                    // actually saved rather than what was sent.
                    puestoInForm = JsonConvert.DeserializeObject<PuestoActivacionDto>(_response.Data.ToString());
                    _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Success, Summary = "Exito: ", Detail = _response.Message });
                    _DialogService.Close(puestoInForm);

                    // Refreshes the UI after the dialog has already been told to close.
                    await InvokeAsync(StateHasChanged);
                }
                else
                {
                    _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = _response.Message });
                    _DialogService.Close(null);
                }

            }
            else if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                _DialogService.Close(null);
                // The dialog is closed before leaving the page, so the login page is not shown
                // with it still open.
                NavManager.NavigateTo("/Login");
            }
            else
            {
                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = response.StatusCode.ToString(), Detail = response.ReasonPhrase });
                _DialogService.Close(null);
            }
            isLoading = false;



        }
        private async Task getGCLAVESActivacion(int? _IdActivacion)
        {
            isFolioCargando = true;
            try
            {

                // When the folio is missing or equals the origin activation, nothing is fetched
                // and the previous vacancy list is kept, but it is marked invalid.
                if (_IdActivacion.HasValue && _IdActivacion != _activacionOrigen.IdActivacion)
                {
                    Response _response = null;
                    // The cast cannot fail because HasValue was checked above.
                    var response = await _ServicePuestoActivacion.getVacantesFromActivacion(Usr.Token, (int)_IdActivacion);
                    if (response.IsSuccessStatusCode)
                    {
                        _response = JsonConvert.DeserializeObject<Response>(await response.Content.ReadAsStringAsync());
                        if (_response.Success == true)
                        {
                            _vacantesActivacion = JsonConvert.DeserializeObject<List<VacanteDto>>(_response.Data.ToString());
                            validaciones[1] = true;
                            // A GClave picked from the previous folio's vacancies no longer applies.
                            selectedGclave = new VacanteDto();
                            // The GClave check is cleared with the selection, so the user must
                            // pick again from the new list.
                            validaciones[2] = false;
                            await InvokeAsync(StateHasChanged);
                        }
                        else
                        {
                            _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = _response.Message });
                            // A failed lookup closes the whole dialog rather than letting the user
                            // retry the folio.
                            _DialogService.Close(null);
                        }

                    }
                    else
                    {
                        _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = response.StatusCode.ToString(), Detail = response.ReasonPhrase });
                        _DialogService.Close(null);
                    }
                }

                else
                {
                    validaciones[1] = false;
                    _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error:", Detail = "Folio de activación incorrecto" });
                }


            }
            catch (Exception Ex)
            {
                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: " + Ex.Source, Detail = Ex.Message });
                _DialogService.Close(null);

            }
            finally
            {
                // Runs on every path, including after the dialog was closed, so the folio spinner
                // never stays on.
                isFolioCargando = false;
                await InvokeAsync(StateHasChanged);
            }

        }
        private async Task validateMotivos(string _motivos)
        {
            // The text is trimmed first, so input made only of spaces counts as missing.
            if (!_motivos.Trim().IsNullOrEmpty())
            {
                validaciones[0] = true;
            }
            else
            {
                validaciones[0] = false;
                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error:", Detail = "Motivos requeridos" });

            }
        }
        private async Task validateGClave(object _GclaveSelected)
        {
            // The vacancy must have the same Categoria as the position passed in as a parameter;
            // any other choice is flagged as wrong.
            if (((VacanteDto)_GclaveSelected).Categoria == puesto4incapacidad.Categoria)
            {
                validaciones[2] = true;
            }
            else
            {
                validaciones[2] = false;
                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error:", Detail = "Gclave Incorrecta" });

            }
        }


    }
}
