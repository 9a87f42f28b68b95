/*
 * Handles the grid, dialog and field events of a Blazor page with Radzen grids for two row types:
 * requested positions (CatPuestoSolicitadoDto) and catalog positions (CatPuestoDto). Most handlers
 * follow the same path. They call _ServiceCatpuesto with Usr.Token, check the HTTP status,
 * deserialize the body into a Response wrapper with Newtonsoft, check Success, and then update
 * shared page state and raise a Radzen notification. The shared flags have distinct jobs:
 * isLoading and isLoadingGrid drive the spinners, puestoInvalido and categoriaInvalida gate the
 * new-position form, and selectedIndex with OnTabChange moves the page back to the first tab after
 * a successful change. setPermisosPage turns a role id into the four-flag permission array used by
 * the page.
 */
using System.Net.Http;
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using Radzen;
using ControlRH.Client.Services;
using Radzen.Blazor;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components.Forms;
using ControlRH.Shared.Dto;
using ControlRH.Shared.Tools;
using ControlRH.Shared.LoginDtos;
using System.Net;
using Microsoft.AspNetCore.Components.Web;
using ControlRH.Shared.Dto.Enums;

#nullable disable
namespace ControlRH.Client.Pages.SolicitudCat
{
    public partial class SolicitudCategoria
    {
        /// <summary>
        /// Loads the requested positions for the selected account into PuestosSolicitados. The
        /// request is sent only when a general client, a general account and an account are all
        /// selected.
        /// </summary>
        private async Task getSolicitudesPuestos(object args)
        {
            try
            {
                // Cleared on every call, before any check; no path in this method sets it back to
                // true.
                isFormValid = false;
                // All three selections must be present, but only selectedCuenta is passed to the
                // service; the other two only gate the request.
                if (SelectedClienteGen != null && selectedCuentaGeneral != null && selectedCuenta != null)
                {
                    isLoadingGrid = true;
                    Response rslt = null;

                    HttpResponseMessage data = await _ServiceCatpuesto.getPuestosSolicitadosService(Usr.Token, selectedCuenta);
                    if (data.IsSuccessStatusCode)
                    {
                        rslt = JsonConvert.DeserializeObject<Response>(await data.Content.ReadAsStringAsync());

                        if (rslt.Success)
                        {
                            // Newtonsoft leaves the object-typed Data as a JSON token, so ToString
                            // yields its JSON text, which is parsed a second time into the typed
                            // list.
                            PuestosSolicitados = JsonConvert.DeserializeObject<List<CatPuestoSolicitadoDto>>(rslt.Data.ToString());
                            await InvokeAsync(() => StateHasChanged());
                        }
                        else
                        {
                            _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = rslt.Message });
                        }
                    }
                    else
                    {
                        // Unlike the other handlers in this class, an HTTP failure here shows the
                        // fixed missing-fields text instead of the status code.
                        _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = "Campos necesarios faltantes" });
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
            finally
            {
                // Runs on every path, including the missing-fields branch, so the grid spinner is
                // always cleared.
                isLoadingGrid = false;
                await InvokeAsync(() => StateHasChanged());
            }
        }
        /// <summary>
        /// The position levels are loaded and awaited before the catalog row switches to edit mode.
        /// </summary>
        private async Task EditRowPuesto(CatPuestoDto _puesto)
        {
            await getNivelesPuesto();
            await CategoriaPuestoDataGrid.EditRow(_puesto);
        }

        private async Task EditRow(CatPuestoSolicitadoDto _puesto)
        {
            await CategoriaPuestoSolicitadosDataGrid.EditRow(_puesto);
        }

        /// <summary>
        /// Only calls getPuesto with the row; nothing is sent to the server here.
        /// </summary>
        void OnUpdatePuestoRow(CatPuestoDto _puesto)
        {
            getPuesto(_puesto);
        }
        private async Task DeleteRow(CatPuestoSolicitadoDto _puesto)
        {
            // With Esc, overlay clicks and the close button disabled, the dialog can only be
            // answered with Sí or No.
            bool? confirmacion = await _DialogService.Confirm("¿Desea eliminar el puesto  " + _puesto.Puesto + "?", "Se necesita confirmacion",
                    new ConfirmOptions
                    {
                        OkButtonText = "Sí",
                        CancelButtonText = "No",
                        ShowClose = false,
                        CloseDialogOnEsc = false,
                        CloseDialogOnOverlayClick = false

                    });

            // The delete request is sent only when the user answers Sí.
            if ((bool)confirmacion)
            {
                isLoading = true;
                Response rslt = null;
                var rsp = await _ServiceCatpuesto.deletePuestoService(Usr.Token, _puesto);
                if (rsp.IsSuccessStatusCode)
                {
                    rslt = JsonConvert.DeserializeObject<Response>(await rsp.Content.ReadAsStringAsync());
                    if (rslt.Success)
                    {
                        // On success, the same reset as SaveRow runs: the new-position form is
                        // rebuilt, the category must be validated again, and the view returns to
                        // tab 0.
                        await setNuevoPuestoForm();
                        isLoading = false;
                        nuevoPuesto = false;
                        categoriaInvalida = true;
                        selectedIndex = 0;
                        OnTabChange(selectedIndex);
                        await InvokeAsync(() => StateHasChanged());
                        _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Success, Summary = "OK: ", Detail = rslt.Message });
                    }
                    else
                    {
                        isLoading = false;
                        _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = rslt.Message });
                    }
                }
                else
                {
                    isLoading = false;
                    _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = $"{rsp.StatusCode}", Detail = rsp.ReasonPhrase });
                }
            }
            // The requested-positions grid reloads on every outcome: deleted, declined or failed.
            await CategoriaPuestoSolicitadosDataGrid.Reload();
        }
        /// <summary>
        /// Saves a catalog position through the same create-or-update service that requested
        /// positions use.
        /// </summary>
        private async Task SaveRowPuesto(CatPuestoDto _puesto)
        {
            isLoading = true;
            var rsp = await _ServiceCatpuesto.createOrUpdatePuestoService(Usr.Token, _puesto);
            if (rsp.IsSuccessStatusCode)
            {
                var rslt = JsonConvert.DeserializeObject<Response>(await rsp.Content.ReadAsStringAsync());
                if (rslt.Success)
                {
                    // The list is refetched and awaited before the spinner is cleared and the tab
                    // is reset.
                    await getPuesto(1);
                    isLoading = false;
                    selectedIndex = 0;
                    OnTabChange(selectedIndex);
                await InvokeAsync(() => StateHasChanged());
                    _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Success, Summary = "OK: ", Detail = rslt.Message });
                }
                else
                {
                    isLoading = false;
                    _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = rslt.Message });
                }
            }
            else
            {
                isLoading = false;
                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = $"{rsp.StatusCode}", Detail = rsp.ReasonPhrase });
            }
        }
        /// <summary>
        /// Stamps the row before saving it: the category is upper-cased, the row is marked active,
        /// and the activation time and the current user's employee number are recorded.
        /// </summary>
        private async Task SaveRow(CatPuestoSolicitadoDto _puesto)
        {
            // Upper-casing matches validateCategoria, which also checks the upper-cased value; for
            // example, "ab1" is validated and stored as "AB1".
            _puesto.Categoria = _puesto.Categoria.ToUpper();
            _puesto.IsActive = true;
            // DateTime.Now gives the client's local time, not UTC.
            _puesto.IsActiveAt = DateTime.Now;
            _puesto.IsActiveByIdUsuario = Usr.usuario.NoEmpleado;
            isLoading = true;
            var rsp = await _ServiceCatpuesto.createOrUpdatePuestoService(Usr.Token, _puesto);
            if (rsp.IsSuccessStatusCode)
            {
                var rslt = JsonConvert.DeserializeObject<Response>(await rsp.Content.ReadAsStringAsync());
                if (rslt.Success)
                {
                    // categoriaInvalida is set back to true, so the next new position has to pass
                    // category validation again.
                    await setNuevoPuestoForm();
                    isLoading = false;
                    nuevoPuesto = false;
                    categoriaInvalida = true;
                    selectedIndex = 0;
                    OnTabChange(selectedIndex);
                    await InvokeAsync(() => StateHasChanged());
                    _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Success, Summary = "OK: ", Detail = rslt.Message });
                }
                else
                {
                    isLoading = false;
                    _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = rslt.Message });
                }
            }
            else
            {
                isLoading = false;
                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = $"{rsp.StatusCode}", Detail = rsp.ReasonPhrase });
            }
        }

        private void CancelEditPuesto(CatPuestoDto _puesto)
        {
            // The catalog row is taken out of edit mode first; getPuesto then runs with that same
            // row.
            CategoriaPuestoDataGrid.CancelEditRow(_puesto);
            getPuesto(_puesto);
        }
        private void CancelEdit(CatPuestoSolicitadoDto _puesto)
        {
            // Both form flags are set back to invalid, and the row object's category and position
            // text are blanked before its edit is cancelled.
            puestoInvalido = true;
            categoriaInvalida = true;
            _puesto.Categoria = string.Empty;
            _puesto.Puesto = string.Empty;
            CategoriaPuestoSolicitadosDataGrid.CancelEditRow(_puesto);
        }

        /// <summary>
        /// async void: the component does not wait for it to finish, so failures are caught and
        /// shown here.
        /// </summary>
        async void activateOrDeactivate(CatPuestoDto args)
        {
            // The flag is flipped locally before the request is sent; if the save fails it is
            // flipped back.
            args.IsActive = !args.IsActive;
            isLoading = true;
            try
            {
                HttpResponseMessage rsp = await _ServiceCatpuesto.createOrUpdatePuestoService(Usr.Token, args);
                if (rsp.IsSuccessStatusCode)
                {
                    var rslt = JsonConvert.DeserializeObject<Response>(await rsp.Content.ReadAsStringAsync());
                    if (rslt.Success)
                    {
                        // The success path repeats the form and tab reset of SaveRow.
                        await setNuevoPuestoForm();   
                        isLoading = false;
                        nuevoPuesto = false;
                        categoriaInvalida = true;
                        selectedIndex = 0;
                        OnTabChange(selectedIndex);
                        await InvokeAsync(() => StateHasChanged());
                        _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Success, Summary = "OK: ", Detail = rslt.Message });
                    }
                    else
                    {
                        args.IsActive = !args.IsActive;
                        _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = rslt.Message });
                    }
                }
                else
                {
                    args.IsActive = !args.IsActive;
                    _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = $"{rsp.StatusCode}", Detail = rsp.ReasonPhrase });
                }
            }
            catch (Exception ex)
            {
                args.IsActive = !args.IsActive;
                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: " + ex.Source, Detail = ex.Message });
            }
            finally
            {
                // The error paths rely on this to clear isLoading, because only the success branch
                // clears it itself.
                isLoading = false;
                await InvokeAsync(() => StateHasChanged());
            }
        }


        /// <summary>
        /// Sets puestoInvalido from whether the field's text is empty; an empty value also shows a
        /// "required" notification. No await runs, so the method completes at once.
        /// </summary>
        private async Task validatePuesto(object args)
        {
            if (!string.IsNullOrEmpty(args.ToString()))
            {
                puestoInvalido = false;
            }
            else
            {
                puestoInvalido = true;
                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = "Puesto Requerido." });
            }
        }

        /// <summary>
        /// Asks the server whether the upper-cased category text is acceptable and sets
        /// categoriaInvalida from the answer. validandoCategoria stays true while the request runs.
        /// </summary>
        private async Task validateCategoria(object args)
        {
            validandoCategoria = true;
            string value = args.ToString().ToUpper();
            try
            {
                Response rslt = null;
                HttpResponseMessage data = await _ServiceCatpuesto.validateCategoriaService(Usr.Token, value);
                if (data.IsSuccessStatusCode)
                {
                    rslt = JsonConvert.DeserializeObject<Response>(await data.Content.ReadAsStringAsync());
                    if (rslt.Success)
                    {
                        // A JSON boolean deserialized into an object-typed property arrives as a
                        // boxed bool, so the cast is direct. A true result gives categoriaInvalida
                        // = false; a false result gives true.
                        bool res = (bool)rslt.Data;
                        categoriaInvalida = !res;
                        validandoCategoria = false;
                        await InvokeAsync(() => StateHasChanged());
                    }
                    else
                    {
                        // When Success is false, categoriaInvalida keeps its previous value.
                        _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = rslt.Message });
                    }
                }
                else
                {
                    // A 401 is treated as an expired session: the user is notified and sent to
                    // /Login; the false argument does not force a full page reload.
                    if (data.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                        _NavManager.NavigateTo("/Login", false);
                    }
                    else
                    {
                        _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = $"{data.StatusCode}", Detail = data.ReasonPhrase });
                    }
                }
            }
            catch (Exception ex)
            {
                _NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: " + ex.Source, Detail = ex.Message });
            }
            finally
            {
                // Also clears isLoadingGrid, even though this method never sets it.
                isLoadingGrid = false;
                validandoCategoria = false;
                await InvokeAsync(() => StateHasChanged());
            }
        }

        /// <summary>
        /// Opens a Radzen tooltip anchored at the element, with options.Text as its content.
        /// </summary>
        void ShowTooltip(ElementReference elementReference, TooltipOptions options) => _TooltipService.Open(elementReference, options.Text, options);
        private async Task setPermisosPage(int IdRol)
        {
            // Each entry pairs a role test with the permission array to assign. The Supradmin and
            // Admin roles get all four flags; Supervisor, Mesadecontrol and Salario get only the
            // first two.
            Dictionary<Predicate<int>, Action> map = new Dictionary<Predicate<int>, Action>();
            map.Add((int Id) => { return Id == (int)RoleEnum.Supradmin; }, () => { permisosSolicitudCategoria = new bool[] { true, true, true, true }; });
            map.Add((int Id) => { return Id == (int)RoleEnum.Admin; }, () => { permisosSolicitudCategoria = new bool[] { true, true, true, true }; });
            map.Add((int Id) => { return Id == (int)RoleEnum.Supervisor; }, () => { permisosSolicitudCategoria = new bool[] { true, true, false, false }; });
            map.Add((int Id) => { return Id == (int)RoleEnum.Mesadecontrol; }, () => { permisosSolicitudCategoria = new bool[] { true, true, false, false }; });
            map.Add((int Id) => { return Id == (int)RoleEnum.Salario; }, () => { permisosSolicitudCategoria = new bool[] { true, true, false, false }; });

            // The loop stops at the first matching entry. A role id that matches no entry leaves
            // permisosSolicitudCategoria unchanged.
            foreach (var item in map)
            {
                // For example, an IdRol equal to (int)RoleEnum.Supervisor matches the third entry
                // and sets the flags to { true, true, false, false }.
                if (item.Key.Invoke(IdRol))
                {
                    item.Value.Invoke();
                    break;
                }
            }
        }
    }
}
