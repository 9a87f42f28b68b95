/*
 * Runs the steps of the activation form. It refills the form from an existing activation, checks
 * the first step's selections and copies them into _ActivacionInForm, keeps the list of requested
 * positions with its vacancy total, and sends the finished activation to the API. setForm2Renew
 * walks the catalog chain in a fixed order (general client, client, division, business unit,
 * general account, product account) and awaits the call on each selection before it looks up the
 * next level. The position methods share posicionesEspecificadas, which is compared with
 * poAutorizadoMin to set IsPositionDetailed. Each API method reads a Response envelope, reports
 * the outcome through NotificationService and sends the user to /Login on a 401.
 */
using ControlRH.Shared;
using ControlRH.Shared.Dto;
using ControlRH.Shared.Tools;
using ControlRH.Client.Services;
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using Radzen;
using System.Net;

namespace ControlRH.Client.Components
{
    public partial class FormatoActivacion
    {
        #region Metodos Copia

        /// <summary>
        /// Puts the values of an existing activation back into the form's selections. It finds each
        /// selected item by id in its catalog with FirstOrDefault, so an id with no match leaves
        /// that selection null and checkStep1 later reports the field. The awaits keep the order:
        /// each lookup reads its catalog only after the call on the previous level's selection has
        /// finished.
        /// </summary>
        private async Task setForm2Renew(ActivacionDto _activacion)
        {
            SelectedTipoRef = (int)_activacion.IdTipoReferencia;
            numRef = _activacion.numRef;
            // Reference type 3 (IP) is the only case that uses the payroll and general-direction
            // authorizers. Other types leave selectedNomina and selectedDG as they were, and
            // checkStep1 then writes zeros for them.
            if (SelectedTipoRef == 3) // IP
            {
                selectedNomina = CatAutorizadoresNom.FirstOrDefault(o => o.IdCatAutorizaAdmin == _activacion.IdCatAutorizaAdminNom);
                selectedDG = CatAutorizadoresDG.FirstOrDefault(o => o.IdCatAutorizaAdmin == _activacion.IdCatAutorizaAdminDG);
            }
            // Keeps the id of the activation being renewed; the form's own fields are read from
            // _activacion in the steps below.
            numSolicitudActivacion = _activacion.IdActivacion;

            // Cliente General
            var _clienteGen = CatClientesGen.FirstOrDefault(o => o.IdCatClienteGeneral == _activacion.IdCatClienteGeneral);
            selectedClientGen = _clienteGen;

            // The client general may be null here when no catalog entry matched, and
            // getCuentasGenerales still receives it.
            await getCuentasGenerales(selectedClientGen);

            // Cliente
            var _cliente = CatClientes.FirstOrDefault(o => o.IdCliente == _activacion.IdCliente);
            selectedClient = _cliente;

            // The client lookup just above has already finished, so getDivisiones gets the client
            // that was read back from the activation.
            await getDivisiones(selectedClient);

            // Divisiones
            var _division = CatDivisiones.FirstOrDefault(o => o.IdDivision == _activacion.IdDivision);
            selectedDivision = _division;

            // This runs before the business-unit lookup below, so CatUnidadesNegocios is read only
            // after the call on the division has finished.
            await getUnidadesNegocio(selectedDivision);

            // Unidades de negocio
            var _unidad = CatUnidadesNegocios.FirstOrDefault(o => o.IdUnidadNegocio == _activacion.IdUnidadNegocio);
            selectedUnidadNegocio = _unidad;
            // UEN comes from the chosen business unit. If no unit matched above,
            // selectedUnidadNegocio is null here, the UEN stays empty and checkStep1 names the unit.
            setUEN(selectedUnidadNegocio);

            // Renders the cascaded selections first. isRange is then set to false, so
            // checkTotalPosititions compares the vacancy total with the authorized minimum taken
            // from the activation.
            await InvokeAsync(() => { StateHasChanged(); });
            isRange = false;
            poAutorizadoMin = _activacion.PoautorizadoMin;

            // Empresa pagadora
            selectedEmpresa = CatEmpresas.FirstOrDefault(o => o.IdEmpresaPago == _activacion.IdEmpresaPag);

            // Cuentas Generales
            var _cuentaGeneral = CatCuentasGenerales.FirstOrDefault(o => o.IdCatCuentaGeneral == _activacion.IdCatCuentaGeneral);
            selectedCuentaGeneral = _cuentaGeneral;

            // The product-account lookup below reads CatCuentas only after the call on the general
            // account has completed.
            await getCuentasProducto(selectedCuentaGeneral);

            // Cuentas de Producto
            var _cuenta = CatCuentas.FirstOrDefault(o => o.IdCatCuentaProducto == _activacion.IdCatCuentaProducto);
            selectedCuenta = _cuenta;

            // A final render shows the account selections, which are set after the earlier
            // StateHasChanged call.
            await InvokeAsync(() => { StateHasChanged(); });
        }

        #endregion
        #region Metodos Principales
        /// <summary>
        /// Handles a change of step in the stepper. checkStep1 contains no await, so it runs to
        /// completion before nextStepFormActivacion is called in cases 2 and 3. Index 4 and any
        /// index not listed do nothing.
        /// </summary>
        private async void OnChangeStepsForm(int index)
        {
            switch (index)
            {
                case 1:
                    checkStep1();
                    break;
                case 2:
                    checkStep1();
                    nextStepFormActivacion();
                    break;
                case 3:
                    checkStep1();
                    nextStepFormActivacion();
                    break;
                case 4:
                    break;
            }
        }
        /*********************************************/
        public async void setUEN(object args)
        {
            selectedUEN = selectedUnidadNegocio?.Uens;
        }
        public async void checkStep1()
        {
            // Clearing the flag first means that any failed check below leaves step 1 marked
            // incomplete, even if it passed before.
            stepComplete[1] = false;
            try
            {
                // The checks run in order and stop at the first failure. All of them run before
                // any write to _ActivacionInForm, so a failed check leaves the DTO unchanged. The
                // project or ODT number is required only when the reference type is not 3 (IP).
                if (numRef == null && SelectedTipoRef != 3) throw new CustomException("Ingrese Núm de Proyecto u Odt.", "Campo Núm de Proyecto u Odt.");
                if (SelectedTipoRef == 3 && selectedNomina == null) throw new CustomException("Seleccione Autorizador de Nomina.", "Campo Autorizador Nomina.");
                if (SelectedTipoRef == 3 && selectedDG == null) throw new CustomException("Seleccione Autorizador de Dirección General.", "Campo Autorizador Dirección General.");
                if (selectedClientGen == null) throw new CustomException("Seleccione un Cliente General incorrecta.", "Campo Cliente General.");
                if (fechaElaboracion == null) throw new CustomException("Fecha de Elaboración incorrecta.", "Campo Fecha de Elaboración.");
                if (selectedClient == null) throw new CustomException("Seleccione un Cliente.", "Campo Cliente.");
                if (selectedDivision == null) throw new CustomException("Seleccione una División.", "Campo División");
                if (selectedUnidadNegocio == null) throw new CustomException("Seleccione una Unidad de Negocio.", "Campo Unidad de Negocio.");
                if (selectedUEN == null) throw new CustomException("Seleccione una Unidad de Negocio.", "Campo UEN.");

                _ActivacionInForm.IdTipoReferencia = SelectedTipoRef;
                _ActivacionInForm.numRef = numRef;
                // For IP the ids and names of both authorizers are copied. They are known to be
                // non-null because of the checks above.
                if (SelectedTipoRef == 3) //IP
                {
                    _ActivacionInForm.IdCatAutorizaAdminNom = selectedNomina.IdCatAutorizaAdmin;
                    _ActivacionInForm.NombreCatAutorizaAdminNom = selectedNomina.Nombre;
                    _ActivacionInForm.IdCatAutorizaAdminDG = selectedDG.IdCatAutorizaAdmin;
                    _ActivacionInForm.NombreCatAutorizaAdminDG = selectedDG.Nombre;
                }
                else
                {
                    // For any other type the authorizer fields are overwritten with 0 and empty
                    // names. A form switched away from IP therefore does not keep the authorizers
                    // chosen earlier.
                    _ActivacionInForm.IdCatAutorizaAdminNom = 0;
                    _ActivacionInForm.NombreCatAutorizaAdminNom = string.Empty;
                    _ActivacionInForm.IdCatAutorizaAdminDG = 0;
                    _ActivacionInForm.NombreCatAutorizaAdminDG = string.Empty;
                }
                    
                // fechaElaboracion and selectedUEN were both checked for null above, so this cast
                // and the cast to int on Uen below always have a value to convert.
                _ActivacionInForm.RowCreatedAt = (DateTime)fechaElaboracion;
                _ActivacionInForm.IdCatClienteGeneral = selectedClientGen.IdCatClienteGeneral;
                _ActivacionInForm.ClienteGenNombre = selectedClientGen.NombreCliente;
                _ActivacionInForm.IdCliente = selectedClient.IdCliente;
                _ActivacionInForm.ClienteNombre = selectedClient.Nombre;
                _ActivacionInForm.IdDivision = selectedDivision.IdDivision;
                _ActivacionInForm.DivisionNombre = selectedDivision.Nombre;
                _ActivacionInForm.IdUnidadNegocio = selectedUnidadNegocio.IdUnidadNegocio;
                _ActivacionInForm.UnidadNegocioNombre = selectedUnidadNegocio.Nombre;
                _ActivacionInForm.Uen = (int)selectedUEN;

                // On success step 1 is marked complete and the stepper moves to the second step
                // (index 1).
                stepComplete[1] = true;
                StepsV1.SelectedIndex = 1;
                StateHasChanged();
            }
            catch (CustomException ex)
            {
                // On a failed check the stepper goes back to the first step. The notification
                // summary names the field through CustomSource, and its detail shows the message.
                StepsV1.SelectedIndex = 0;
                NotificationService.Notify(new NotificationMessage
                {
                    Severity = NotificationSeverity.Error,
                    Summary = "Error: " + ex.CustomSource,
                    Detail = ex.Message
                });
            }
        }

        /// <summary>
        /// Works only in the fixed-count mode (isRange false). If the specified vacancies equal
        /// poAutorizadoMin, for example 5 and 5, the positions count as detailed. A total of 4
        /// against 5 clears IsPositionDetailed. In range mode neither flag changes.
        /// </summary>
        private async Task checkTotalPosititions()
        {
            if (isRange == false)
            {
                if (posicionesEspecificadas == poAutorizadoMin)
                {
                    IsPositionDetailed = true;
                    initialItemPosicionForm = true;
                    StateHasChanged();
                }
                else
                {
                    IsPositionDetailed = false;
                }

            }
        }
        //********************************//

        public async Task OpenFormAddPosicion()
        {
            // The await returns after the side dialog has closed. The dialog receives the current
            // position list as dataDetalle2addInForm, so what the code below reads is the list
            // after the user's changes.
            await _DialogService.OpenSideAsync<FormatoPosicion>("Detalles de la posición: ",
               new Dictionary<string, object>() { { "Usr", Usr }, { "dataDetalle2addInForm", dataDetalle2add }, { "_selectedCuenta", selectedCuenta } },
               new SideDialogOptions() { CloseDialogOnOverlayClick = false, ShowClose = true, ShowTitle = true, Height = "91%", Width = "50%", ShowMask = true, Position = DialogPosition.Right });
            GridDetalleForm.Reload();

            // The total is rebuilt from the whole list instead of being adjusted. For example,
            // rows with 3 and 2 vacancies give posicionesEspecificadas = 5.
            int _totalVacantes = 0;
            foreach (var item in dataDetalle2add)
            {
                _totalVacantes = _totalVacantes + item.CantidadVacantes;
            }
            posicionesEspecificadas = _totalVacantes;

            // checkTotalPosititions contains no await, so it finishes here even though its task is
            // not awaited.
            checkTotalPosititions();

            InvokeAsync(() => { StateHasChanged(); });
        }

        private async Task CopyRow(ActivacionDetalleDto _position)
        {
            // Builds a separate DTO so the dialog edits a copy and the selected row stays as it
            // is. The ids IdActivacionDetalle and IdActivacion are copied along with the data.
            // CantidadVacantes is not in the list, so the copy starts with that property's
            // default.
            var _positionInForm = new ActivacionDetalleDto
            {
                IdActivacionDetalle = _position.IdActivacionDetalle,
                IdActivacion = _position.IdActivacion,
                raiz_GCLAVE = _position.raiz_GCLAVE,
                IdCatPuesto = _position.IdCatPuesto,
                Categoria = _position.Categoria,
                PosicionDescripcion = _position.PosicionDescripcion,
                FuncionEspecificaDesc = _position.FuncionEspecificaDesc,
                SueldoDiarioBase = _position.SueldoDiarioBase,
                incentivoFijoDiario = _position.incentivoFijoDiario,
                Ayudas = _position.Ayudas,
                AyudaDespensa = _position.AyudaDespensa,
                AyudaTransporteGasolina = _position.AyudaTransporteGasolina,
                AyudaTelefonia = _position.AyudaTelefonia,
                Premios = _position.Premios,
                PremioAsistencia = _position.PremioAsistencia,
                PremioPuntualidad = _position.PremioPuntualidad,
                ApoyoAdicional = _position.ApoyoAdicional,
                ApoyoAdicionalCant = _position.ApoyoAdicionalCant,
                PrimaDominical = _position.PrimaDominical,
                isDiasFijo = _position.isDiasFijo,
                IdsWeekDays = _position.IdsWeekDays,
                WeekDays = _position.WeekDays,
                TotalDiasLaborables = _position.TotalDiasLaborables,
                TotalDiasNoLaborables = _position.TotalDiasNoLaborables,
                IsHorarioFijo = _position.IsHorarioFijo,
                HorarioEntrada = _position.HorarioEntrada,
                HorarioSalida = _position.HorarioSalida,
            };

            // Passes the copy as _positionInForm, together with the same position list and the
            // selected product account.
            await _DialogService.OpenSideAsync<FormatoPosicion>("Detalles de la posición: ",
                new Dictionary<string, object>() { { "Usr", Usr }, { "dataDetalle2addInForm", dataDetalle2add }, { "_positionInForm", _positionInForm }, 
                    { "_selectedCuenta", selectedCuenta } },
                new SideDialogOptions() { CloseDialogOnOverlayClick = false, ShowClose = true, ShowTitle = true, Height = "91%", Width = "50%", ShowMask = true, Position = DialogPosition.Right });
            GridDetalleForm.Reload();

            int _totalVacantes = 0;
            foreach (var item in dataDetalle2add)
            {
                _totalVacantes = _totalVacantes + item.CantidadVacantes;
            }
            posicionesEspecificadas = _totalVacantes;

            checkTotalPosititions();

            InvokeAsync(() => { StateHasChanged(); });
        }

        private async Task EditRow(ActivacionDetalleDto _position)
        {
            // Unlike CopyRow, this passes the row itself as _positionInForm, not a new DTO.
            await _DialogService.OpenSideAsync<FormatoPosicion>("Detalles de la posición: ",
               new Dictionary<string, object>() { { "Usr", Usr }, { "dataDetalle2addInForm", dataDetalle2add }, { "_positionInForm", _position }, { "_selectedCuenta", selectedCuenta } },
               new SideDialogOptions() { CloseDialogOnOverlayClick = false, ShowClose = true, ShowTitle = true, Height = "91%", Width = "50%", ShowMask = true, Position = DialogPosition.Right });
            GridDetalleForm.Reload();


            // As after adding a row, the vacancy total is summed again from every row, because the
            // dialog may have changed the quantities.
            int _totalVacantes = 0;
            foreach (var item in dataDetalle2add)
            {
                _totalVacantes = _totalVacantes + item.CantidadVacantes;
            }
            posicionesEspecificadas = _totalVacantes;

            checkTotalPosititions();

            InvokeAsync(() => { StateHasChanged(); });
        }

        private async Task DeleteRow(ActivacionDetalleDto _position)
        {
            //Verificar si existe
            if (dataDetalle2add.Contains(_position))
            {
                // The total is adjusted, not summed again. For example, 5 minus a deleted row of 2
                // leaves 3, which is then compared with poAutorizadoMin.
                posicionesEspecificadas = posicionesEspecificadas - _position.CantidadVacantes;
                dataDetalle2add.Remove(_position);
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Warning, Summary = "OK", Detail = "Elemento eliminado." });

                checkTotalPosititions();
                await GridDetalleForm.Reload();
            }
            else
            {
                await GridDetalleForm.Reload();
            }
        }

        public async void checkStep3()
        {
            // Attaches the position list and chooses the request by activation type. Types 1 and 4
            // create, 2 edits and 3 creates an additional activation. Any other type sends
            // nothing.
            switch (_ActivacionInForm.IdCatTipoActivacion)
            {
                case 1:
                    _ActivacionInForm.detallePosiciones = dataDetalle2add;
                    await Save2DB(_ActivacionInForm);
                    break;
                case 2:
                    _ActivacionInForm.detallePosiciones = dataDetalle2add;
                    await edit2DB(_ActivacionInForm);
                    break;
                case 3:
                    _ActivacionInForm.detallePosiciones = dataDetalle2add;
                    // Types 3 and 4 move the stepper to index 4 before the request is sent.
                    StepsV1.SelectedIndex = 4;
                    await SaveAditional2DB(_ActivacionInForm);
                    break;
                case 4:
                    _ActivacionInForm.detallePosiciones = dataDetalle2add;
                    StepsV1.SelectedIndex = 4;
                    await Save2DB(_ActivacionInForm);
                    break;
            }
        }
        #endregion
        #region Funciones Auxiliares
        
        /// <summary>
        /// Returns two decimals with '.' as the separator whatever the current culture. A null value
        /// gives "0.00", and 1234.5 gives "1234.50". F2 adds no group separators, so the final
        /// Replace only changes the decimal separator.
        /// </summary>
        public string formatDinero(decimal? value)
        {
            if (value is null)
            {
                return "0.00";
            }
            else
            {
                // In a culture whose decimal separator is a comma, 1234.5 turns into "1234,5". The
                // Replace finds no dot, the parse reads 1234.5 back, F2 writes "1234,50", and the
                // last Replace returns "1234.50".
                string valorOrg = value.ToString();
                string cult = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                decimal _val4Format = decimal.Parse(valorOrg.Replace(".", cult));
                return _val4Format.ToString("F2").Replace(",",".");
            }

        }
        /// <summary>
        /// The text is read in the current culture, the one FormatoPosicion writes it in. When it
        /// cannot be parsed, dt keeps its default value and the result is "00:00".
        /// </summary>
        public string formatHorario(string value)
        {
            DateTime dt;
            DateTime.TryParse(value, out dt);
            // In a custom format ":" stands for the time separator, so mxCulture decides the
            // separator as well as the 24-hour HH:mm output.
            return dt.ToString("HH:mm", mxCulture);
        }

        #endregion
        #region Logica Peticiones API
        /// <summary>
        /// isready is cleared and rendered before the request, while the call is in flight, and set
        /// again when it ends. The dialog closes only on a successful response. Every error path
        /// shows a notification and leaves the form open with its data.
        /// </summary>
        private async Task Save2DB(ActivacionDto _activacion)
        {
            isready = false;
            await InvokeAsync(() => { StateHasChanged(); });
            try
            {
                Response _responseActivacion = null;
                // The request carries the user's token. The reply is handled in three branches:
                // any success status, 401, and any other status.
                var responseActivacion = await _ServiceActivaciones.createActivacionService(Usr.Token, _activacion);
                if (responseActivacion.IsSuccessStatusCode)
                {
                    // An HTTP success can still carry Success false inside the Response envelope.
                    // In that case the server's Message is shown as the error.
                    _responseActivacion = JsonConvert.DeserializeObject<Response>(await responseActivacion.Content.ReadAsStringAsync());
                    if (_responseActivacion.Success)
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Success, Summary = "OK:", Detail = _responseActivacion.Message });
                        await InvokeAsync(() => { StateHasChanged(); });
                        Service.Close();
                        return;
                    }
                    else
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = _responseActivacion.Message });
                        return;
                    }
                }
                else if (responseActivacion.StatusCode == HttpStatusCode.Unauthorized)
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                    // With forceLoad false and replace false, this moves to /Login without
                    // reloading the page and adds a history entry.
                    NavManager.NavigateTo("/Login", false, false);
                    return;
                }
                else
                {
                    // For a status other than success or 401, the status code name is the summary
                    // and the HTTP reason phrase is the detail.
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = responseActivacion.StatusCode.ToString(), Detail = responseActivacion.ReasonPhrase });
                    return;
                }
            }
            catch (Exception ex)
            {
                // Errors thrown while sending or reading the reply, including JSON conversion
                // errors, are reported with the exception's Source and Message.
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: " + ex.Source, Detail = ex.Message });
            }
            finally
            {
                isready = true;
                await InvokeAsync(() => { StateHasChanged(); });
            }
        }

        /// <summary>
        /// Sends the edited activation with the same reply handling as Save2DB. It does not touch
        /// isready, so no busy state is shown while the request runs.
        /// </summary>
        private async Task edit2DB(ActivacionDto _activacion)
        {
            try
            {
                Response _responseActivacion = null;
                var responseActivacion = await _ServiceActivaciones.editActivacionService(Usr.Token, _activacion);
                if (responseActivacion.IsSuccessStatusCode)
                {
                    _responseActivacion = JsonConvert.DeserializeObject<Response>(await responseActivacion.Content.ReadAsStringAsync());
                    if (_responseActivacion.Success)
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Success, Summary = "OK:", Detail = _responseActivacion.Message });
                        await InvokeAsync(() => { StateHasChanged(); });
                        Service.Close();
                        return;
                    }
                    else
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = _responseActivacion.Message });
                        return;
                    }
                }
                else if (responseActivacion.StatusCode == HttpStatusCode.Unauthorized)
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                    NavManager.NavigateTo("/Login", false, false);
                    return;
                }
                else
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = responseActivacion.StatusCode.ToString(), Detail = responseActivacion.ReasonPhrase });
                    return;
                }
            }
            catch (Exception ex)
            {
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: " + ex.Source, Detail = ex.Message });
            }
        }
        /// <summary>
        /// Creates an additional activation through createAditionalActivacionService. The reply is
        /// handled like Save2DB, but isready is not changed.
        /// </summary>
        private async Task SaveAditional2DB(ActivacionDto _activacion)
        {
            try
            {
                Response _responseActivacion = null;
                var responseActivacion = await _ServiceActivaciones.createAditionalActivacionService(Usr.Token, _activacion);
                if (responseActivacion.IsSuccessStatusCode)
                {
                    _responseActivacion = JsonConvert.DeserializeObject<Response>(await responseActivacion.Content.ReadAsStringAsync());
                    if (_responseActivacion.Success)
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Success, Summary = "OK:", Detail = _responseActivacion.Message });
                        await InvokeAsync(() => { StateHasChanged(); });
                        Service.Close();
                        return;
                    }
                    else
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = _responseActivacion.Message });
                        return;
                    }
                }
                else if (responseActivacion.StatusCode == HttpStatusCode.Unauthorized)
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                    NavManager.NavigateTo("/Login", false, false);
                    return;
                }
                else
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = responseActivacion.StatusCode.ToString(), Detail = responseActivacion.ReasonPhrase });
                    return;
                }
            }
            catch (Exception ex)
            {
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: " + ex.Source, Detail = ex.Message });
            }
        }
        /// <summary>
        /// Loads the general-client catalog. Data is turned into text with ToString and read as a
        /// list of CatClienteGeneralDto. On any failure CatClientesGen keeps its earlier contents.
        /// </summary>
        public async Task getClientesGenerales()
        {
            try
            {
                Response _responseClientesGenerales = null;
                var responseClientesGenerales = await _ServiceClientesGenerales.getClientesGeneralesService(Usr.Token);
                if (responseClientesGenerales.IsSuccessStatusCode)
                {
                    _responseClientesGenerales = JsonConvert.DeserializeObject<Response>(await responseClientesGenerales.Content.ReadAsStringAsync());
                    if (_responseClientesGenerales.Success)
                    {
                        // The whole list is replaced. setForm2Renew and the client selectors read
                        // this list.
                        CatClientesGen = JsonConvert.DeserializeObject<List<CatClienteGeneralDto>>(_responseClientesGenerales.Data.ToString());
                        await InvokeAsync(() => { StateHasChanged(); });
                        return;
                    }
                    else
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = _responseClientesGenerales.Message });
                        return;
                    }
                }
                else if (responseClientesGenerales.StatusCode == HttpStatusCode.Unauthorized)
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                    NavManager.NavigateTo("/Login", false, false);
                    return;
                }
                else
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = responseClientesGenerales.StatusCode.ToString(), Detail = responseClientesGenerales.ReasonPhrase });
                    return;
                }
            }
            catch (Exception ex)
            {
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: " + ex.Source, Detail = ex.Message });
            }
        }
        /// <summary>
        /// Loads the client catalog the same way into CatClientes. A failed request, a false
        /// Success or an exception leaves the earlier list in place.
        /// </summary>
        public async Task getClientes()
        {
            try
            {
                Response _responseClientes = null;
                var responseClientes = await _ServiceCliente.getClientesService(Usr.Token);
                if (responseClientes.IsSuccessStatusCode)
                {
                    _responseClientes = JsonConvert.DeserializeObject<Response>(await responseClientes.Content.ReadAsStringAsync());
                    if (_responseClientes.Success)
                    {
                        // The new list replaces CatClientes and is then rendered; setForm2Renew
                        // matches the renewed activation's IdCliente against this list.
                        CatClientes = JsonConvert.DeserializeObject<List<ClienteDto>>(_responseClientes.Data.ToString());
                        await InvokeAsync(() => { StateHasChanged(); });
                        return;
                    }
                    else
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = _responseClientes.Message });
                        return;
                    }
                }
                else if (responseClientes.StatusCode == HttpStatusCode.Unauthorized)
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                    NavManager.NavigateTo("/Login", false, false);
                    return;
                }
                else
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = responseClientes.StatusCode.ToString(), Detail = responseClientes.ReasonPhrase });
                    return;
                }
            }
            catch (Exception ex)
            {
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: " + ex.Source, Detail = ex.Message });
            }
        }
        #endregion
    }
}
