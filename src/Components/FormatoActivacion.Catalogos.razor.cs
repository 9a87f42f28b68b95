/*
 * Loads the lookup lists behind the activation form's selectors. Each loader calls one catalog
 * service with the session token from Usr and stores the parsed list in a Cat field of the
 * component. The selection handlers cascade: picking a client loads its divisions, picking a
 * division loads business units, and picking a general client loads its general accounts; product
 * accounts load for whatever selectedCuentaGeneral holds. Every loader has the same shape: a 2xx
 * reply is parsed as a Response envelope whose Data holds the list, a 401 shows an expired-session
 * notice and moves to /Login, and other statuses or exceptions become error notifications instead
 * of propagating.
 */
using ControlRH.Client.Services;
using ControlRH.Shared;
using ControlRH.Shared.Dto;
using ControlRH.Shared.LoginDtos;
using ControlRH.Shared.Tools;
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Net;
using Radzen;
using Blazored.LocalStorage;
using Microsoft.JSInterop;
using System.Security.Claims;
using System.ComponentModel.DataAnnotations;

namespace ControlRH.Client.Components
{
    public partial class FormatoActivacion
    {
        /// <summary>
        /// Change handler for the client selector. args is cast to ClienteDto, so a non-null value
        /// of any other type throws InvalidCastException inside the try and reaches the user only
        /// as a notice. The client is stored before the request, so it stays selected even when the
        /// load then fails.
        /// </summary>
        public async Task getDivisiones(object args)
        {
            if(args != null)
            {
                try
                {
                    selectedClient = (ClienteDto)args;
                    // The division is cleared before the request, so a division from the previous
                    // client cannot stay selected. It remains null even if the new list never
                    // arrives.
                    selectedDivision = null;
                    Response? response = null;
                    // The session token comes from Usr. A missing Usr throws, and the catch
                    // shows it as a notice.
                    HttpResponseMessage result = await _ServiceDivision.getDivisionesService(Usr.Token, selectedClient);
                    // Three outcomes: any 2xx goes on to JSON parsing, 401 goes to the login
                    // redirect, and every other status becomes a generic notice. A 401 body is
                    // never parsed.
                    if(result.IsSuccessStatusCode)
                    {
                        // The body is an envelope, not the list itself. If the body is the JSON
                        // literal null, response is null and the next line throws
                        // NullReferenceException, which the catch below reports.
                        response = JsonConvert.DeserializeObject<Response>(await result.Content.ReadAsStringAsync());
                        if(response.Success){
                            // Data is turned back into JSON text with ToString and parsed a second
                            // time as the concrete list type; a null Data throws here and ends in
                            // the catch. The list is replaced only on this path, so every failure
                            // leaves CatDivisiones holding the divisions of the previously loaded
                            // client.
                            CatDivisiones = JsonConvert.DeserializeObject<List<DivisionDto>>(response.Data.ToString());
                            // InvokeAsync sends StateHasChanged through the component's
                            // dispatcher, so the re-render is queued correctly after the awaited
                            // HTTP call and the division selector shows the new list.
                            await InvokeAsync(StateHasChanged);
                            return;
                        }
                        else
                        {
                            // The server answered 2xx but marked failure in its envelope; its
                            // Message is shown unchanged and the list is not touched.
                            NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = response.Message });
                            return;
                        }
                    }
                    else if(result.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                        // Passing false keeps this an in-app navigation rather than a full page
                        // reload. No return is needed because nothing follows this branch.
                        NavManager.NavigateTo("/Login", false);
                    }
                    else 
                    {
                        // StatusCode.ToString yields the enum name, so 500 shows as
                        // "InternalServerError" and 404 as "NotFound"; a code with no named
                        // member, such as 499, shows as "499". ReasonPhrase is whatever the
                        // response carried.
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = result.StatusCode.ToString(), Detail = result.ReasonPhrase});
                        return;
                    }
                }
                catch(Exception e)
                {
                    // Catches network failures, malformed JSON, bad casts and null envelopes
                    // alike. e.Source can be null, in which case the summary is just "Error: ".
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: "+e.Source, Detail = e.Message });
                    return;
                }
            }
            else
            {
                // Null args means the client selector was cleared.
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Warning, Summary = "", Detail = "Seleccione Cliente" });
                // Here the division is set to an empty DivisionDto, not null as in the branch
                // above, and CatDivisiones keeps its last list.
                selectedDivision = new DivisionDto();
                await InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// Same flow as getDivisiones one level down: args must be a DivisionDto, and the unit
        /// selections depend on it.
        /// </summary>
        public async Task getUnidadesNegocio(object args)
        {
            if(args != null)
            {
                try
                {
                    selectedDivision = (DivisionDto)args;
                    // Both unit selections are reset before the request, so none belonging to the
                    // previous division survives, whatever the outcome of the load.
                    selectedUnidadNegocio = null;
                    selectedUEN = null;
                    Response? response = null;
                    // The filter is the whole selectedDivision object just stored, not an id taken
                    // from it.
                    HttpResponseMessage result = await _ServiceUnidadNegocio.getUnidadesNegocioService(Usr.Token, selectedDivision);
                    if(result.IsSuccessStatusCode)
                    {
                        response = JsonConvert.DeserializeObject<Response>(await result.Content.ReadAsStringAsync());
                        if(response.Success){
                            // Only this path replaces CatUnidadesNegocios; on failure the previous
                            // division's units stay in the list.
                            CatUnidadesNegocios = JsonConvert.DeserializeObject<List<UnidadNegocioDto>>(response.Data.ToString());
                            await InvokeAsync(StateHasChanged);
                            return;
                        }
                        else
                        {
                            NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = response.Message });
                            return;
                        }
                    }
                    else if(result.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                        // Same expired-session handling as the division loader; selectedDivision
                        // stays set while the user is sent to /Login.
                        NavManager.NavigateTo("/Login", false);
                    }
                    else 
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = result.StatusCode.ToString(), Detail = result.ReasonPhrase});
                        return;
                    }
                }
                catch(Exception e)
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: "+e.Source, Detail = e.Message });
                    return;
                }
            }
            else
            {
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Warning, Summary = "", Detail = "Seleccione Division" });
                // An empty UnidadNegocioDto is assigned. selectedUEN and CatUnidadesNegocios are
                // left as they were.
                selectedUnidadNegocio = new UnidadNegocioDto();
                await InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// Unfiltered load: only the token is sent, so nothing in the component's current
        /// selections affects which companies come back.
        /// </summary>
        public async Task getEmpresas()
        {
            try
            {
                Response ? response = null;
                HttpResponseMessage result = await _ServiceEmpresaPago.getEmpresasService(Usr.Token);
                if(result.IsSuccessStatusCode)
                {
                    response = JsonConvert.DeserializeObject<Response>(await result.Content.ReadAsStringAsync());
                    if(response.Success){
                        // CatEmpresas is replaced only after both the HTTP status and the envelope
                        // report success.
                        CatEmpresas = JsonConvert.DeserializeObject<List<EmpresaPagoDto>>(response.Data.ToString());
                        await InvokeAsync(StateHasChanged);
                        return;
                    }
                    else
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = response.Message });
                        return;
                    }
                }
                else if(result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                    NavManager.NavigateTo("/Login", false);
                }
                else 
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = result.StatusCode.ToString(), Detail = result.ReasonPhrase});
                    return;
                }
            }
            catch(Exception e)
            {
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: "+e.Source, Detail = e.Message });
                return;
            }
        }

        /// <summary>
        /// Handler for the general-client selector. Unlike the other two cascading handlers it
        /// clears no dependent selection, so selectedCuentaGeneral keeps its value while
        /// CatCuentasGenerales is replaced.
        /// </summary>
        public async Task getCuentasGenerales(object args)
        {
            if(args != null)
            {
                try
                {
                    // A value that is not a CatClienteGeneralDto throws here and is shown through
                    // the catch; selectedClientGen then keeps its earlier value.
                    selectedClientGen = (CatClienteGeneralDto)args;
                    Response? response = null;
                    HttpResponseMessage result = await _ServiceCuentasGenerales.getCuentasGeneralesService(Usr.Token, selectedClientGen);
                    if(result.IsSuccessStatusCode)
                    {
                        response = JsonConvert.DeserializeObject<Response>(await result.Content.ReadAsStringAsync());
                        if(response.Success){
                            // The general accounts replace the old list only on full success;
                            // CatCuentas, loaded from an earlier general account, is not refreshed
                            // here.
                            CatCuentasGenerales = JsonConvert.DeserializeObject<List<CatCuentaGeneralDto>>(response.Data.ToString());
                            await InvokeAsync(StateHasChanged);
                            return;
                        }
                        else
                        {
                            NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = response.Message });
                            return;
                        }
                    }
                    else if(result.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                        NavManager.NavigateTo("/Login", false);
                    }
                    else 
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = result.StatusCode.ToString(), Detail = result.ReasonPhrase});
                        return;
                    }
                }
                catch(Exception e)
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: "+e.Source, Detail = e.Message });
                    return;
                }
            }
            else
            {
                // selectedClientGen is not reset on a cleared selection, so it still holds the
                // last client that was picked.
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Warning, Summary = "", Detail = "Seleccione Cliente General" });
                await InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// args is never read. The request is filtered by the selectedCuentaGeneral field, which
        /// must already hold the new account, for example through the selector's binding, before
        /// this runs; otherwise the previous account's products load. The method is private, so
        /// only this component can call it.
        /// </summary>
        async Task getCuentasProducto(object args)
        {
            try
            {
                Response ? response = null;
                HttpResponseMessage result = await _ServiceCuentaProducto.getCuentasProductosService(Usr.Token, selectedCuentaGeneral);
                if(result.IsSuccessStatusCode)
                {
                    response = JsonConvert.DeserializeObject<Response>(await result.Content.ReadAsStringAsync());
                    if(response.Success){
                        // CatCuentas is overwritten only on success, so a failed load leaves the
                        // products of the last account that did load.
                        CatCuentas = JsonConvert.DeserializeObject<List<CuentaProductoDto>>(response.Data.ToString());
                        await InvokeAsync(StateHasChanged);
                        return;
                    }
                    else
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = response.Message });
                        return;
                    }
                }
                else if(result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                    // As in the other loaders, the 401 branch falls through to the end of the
                    // method, so no list changes.
                    NavManager.NavigateTo("/Login", false);
                }
                else 
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = result.StatusCode.ToString(), Detail = result.ReasonPhrase});
                    return;
                }
            }
            catch(Exception e)
            {
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: "+e.Source, Detail = e.Message });
                return;
            }
        }

        /// <summary>
        /// Unfiltered catalog load with the same envelope and error handling; only the token is
        /// sent, so the result does not depend on any selection.
        /// </summary>
        public async Task getTipoContratos()
        {
            try
            {
                Response ? response = null;
                HttpResponseMessage result = await _ServiceTipoContrato.getTipoContratosService(Usr.Token);
                if(result.IsSuccessStatusCode)
                {
                    response = JsonConvert.DeserializeObject<Response>(await result.Content.ReadAsStringAsync());
                    if(response.Success){
                        // CatTipoContratos keeps its previous contents on every failure path.
                        CatTipoContratos = JsonConvert.DeserializeObject<List<TipoContratoDto>>(response.Data.ToString());
                        await InvokeAsync(StateHasChanged);
                        return;
                    }
                    else
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = response.Message });
                        return;
                    }
                }
                else if(result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                    NavManager.NavigateTo("/Login", false);
                }
                else 
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = result.StatusCode.ToString(), Detail = result.ReasonPhrase});
                    return;
                }
            }
            catch(Exception e)
            {
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: "+e.Source, Detail = e.Message });
                return;
            }
        }
        
        /// <summary>
        /// Unfiltered load of CatTipoPosicion, same envelope and error handling.
        /// </summary>
        public async Task getTipoPosicion()
        {
            try
            {
                Response ? response = null;
                HttpResponseMessage result = await _ServiceTipoPosicion.getTipoPosicionService(Usr.Token);
                if(result.IsSuccessStatusCode)
                {
                    response = JsonConvert.DeserializeObject<Response>(await result.Content.ReadAsStringAsync());
                    if(response.Success){
                        // Replaced only after both the HTTP status and the envelope's Success flag
                        // pass.
                        CatTipoPosicion = JsonConvert.DeserializeObject<List<TipoPosicionDto>>(response.Data.ToString());
                        await InvokeAsync(StateHasChanged);
                        return;
                    }
                    else
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = response.Message });
                        return;
                    }
                }
                else if(result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                    NavManager.NavigateTo("/Login", false);
                }
                else 
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = result.StatusCode.ToString(), Detail = result.ReasonPhrase});
                    return;
                }
            }
            catch(Exception e)
            {
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: "+e.Source, Detail = e.Message });
                return;
            }
        }

        /// <summary>
        /// Unfiltered load of CatTipoNomina; no field besides Usr is read.
        /// </summary>
        public async Task getTipoNomina()
        {
            try
            {
                Response ? response = null;
                HttpResponseMessage result = await _ServiceTipoNomina.getTipoNominaService(Usr.Token);
                if(result.IsSuccessStatusCode)
                {
                    response = JsonConvert.DeserializeObject<Response>(await result.Content.ReadAsStringAsync());
                    if(response.Success){
                        // A Data value that does not match the TipoNominaDto list shape throws
                        // here and is reported through the catch.
                        CatTipoNomina = JsonConvert.DeserializeObject<List<TipoNominaDto>>(response.Data.ToString());
                        await InvokeAsync(StateHasChanged);
                        return;
                    }
                    else
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = response.Message });
                        return;
                    }
                }
                else if(result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                    NavManager.NavigateTo("/Login", false);
                }
                else 
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = result.StatusCode.ToString(), Detail = result.ReasonPhrase});
                    return;
                }
            }
            catch(Exception e)
            {
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: "+e.Source, Detail = e.Message });
                return;
            }
        }

        /// <summary>
        /// Unfiltered load of CatTipoFacturacion with the shared error handling.
        /// </summary>
        public async Task getTipoFacturacion()
        {
            try
            {
                Response ? response = null;
                HttpResponseMessage result = await _ServiceTipoFacturacion.getTipoFacturacionService(Usr.Token);
                if(result.IsSuccessStatusCode)
                {
                    response = JsonConvert.DeserializeObject<Response>(await result.Content.ReadAsStringAsync());
                    if(response.Success){
                        // CatTipoFacturacion is replaced only on success; failures leave it
                        // unchanged.
                        CatTipoFacturacion = JsonConvert.DeserializeObject<List<TipoFacturacionDto>>(response.Data.ToString());
                        await InvokeAsync(StateHasChanged);
                        return;
                    }
                    else
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = response.Message });
                        return;
                    }
                }
                else if(result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                    NavManager.NavigateTo("/Login", false);
                }
                else 
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = result.StatusCode.ToString(), Detail = result.ReasonPhrase});
                    return;
                }
            }
            catch(Exception e)
            {
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: "+e.Source, Detail = e.Message });
                return;
            }
        }

        /// <summary>
        /// Unfiltered load of CatPeriodoFacturacion with the shared error handling.
        /// </summary>
        public async Task getPeriodoFacturacion()
        {
            try
            {
                Response ? response = null;
                HttpResponseMessage result = await _ServicePeriodoFacturacion.getPeriodoFacturacionService(Usr.Token);
                if(result.IsSuccessStatusCode)
                {
                    response = JsonConvert.DeserializeObject<Response>(await result.Content.ReadAsStringAsync());
                    if(response.Success){
                        // The period list is replaced only on success.
                        CatPeriodoFacturacion = JsonConvert.DeserializeObject<List<PeriodoFacturacionDto>>(response.Data.ToString());
                        await InvokeAsync(StateHasChanged);
                        return;
                    }
                    else
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = response.Message });
                        return;
                    }
                }
                else if(result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                    NavManager.NavigateTo("/Login", false);
                }
                else 
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = result.StatusCode.ToString(), Detail = result.ReasonPhrase});
                    return;
                }
            }
            catch(Exception e)
            {
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: "+e.Source, Detail = e.Message });
                return;
            }
        }

        /// <summary>
        /// The holiday list comes from _ServiceActivaciones rather than from a catalog service of
        /// its own, but the reply is handled the same way.
        /// </summary>
        public async Task getDiasFestivos()
        {
            try
            {
                Response ? response = null;
                HttpResponseMessage result = await _ServiceActivaciones.getDiasFestivosService(Usr.Token);
                if(result.IsSuccessStatusCode)
                {
                    response = JsonConvert.DeserializeObject<Response>(await result.Content.ReadAsStringAsync());
                    if(response.Success){
                        // CatDiasFestivos is replaced only after both checks pass.
                        CatDiasFestivos = JsonConvert.DeserializeObject<List<DiaFestivoDto>>(response.Data.ToString());
                        await InvokeAsync(StateHasChanged);
                        return;
                    }
                    else
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = response.Message });
                        return;
                    }
                }
                else if(result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                    NavManager.NavigateTo("/Login", false);
                }
                else 
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = result.StatusCode.ToString(), Detail = result.ReasonPhrase});
                    return;
                }
            }
            catch(Exception e)
            {
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: "+e.Source, Detail = e.Message });
                return;
            }
        }

        /// <summary>
        /// Sends two requests one after the other. The first block has no return, so whatever the
        /// first request's outcome (success, envelope failure, 401 or another status) the second
        /// request is still sent; only a thrown exception skips it. After a 401 on the first, the
        /// user is sent to /Login and the second request still goes out with the same token.
        /// </summary>
        public async Task getAutorizadores()
        {
            try
            {
                Response ? response = null;
                HttpResponseMessage result = await _ServiceAutorizaAdmin.getAutorizadoresNomService(Usr.Token);
                if(result.IsSuccessStatusCode)
                {
                    response = JsonConvert.DeserializeObject<Response>(await result.Content.ReadAsStringAsync());
                    if(response.Success){
                        CatAutorizadoresNom = JsonConvert.DeserializeObject<List<CatAutorizaAdminDto>>(response.Data.ToString());
                        // The component re-renders after the first list, so its selector can
                        // update before the second request finishes.
                        await InvokeAsync(StateHasChanged);
                    }
                    else
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = response.Message });
                    }
                }
                else if(result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                    NavManager.NavigateTo("/Login", false);
                }
                else 
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = result.StatusCode.ToString(), Detail = result.ReasonPhrase});
                }

                // The same response variable is reused, so anything left from the first request is
                // overwritten here.
                HttpResponseMessage resultDG = await _ServiceAutorizaAdmin.getAutorizadoresDGService(Usr.Token);
                if(resultDG.IsSuccessStatusCode)
                {
                    response = JsonConvert.DeserializeObject<Response>(await resultDG.Content.ReadAsStringAsync());
                    if(response.Success){
                        // Failure of this second request leaves CatAutorizadoresDG unchanged and
                        // does not undo CatAutorizadoresNom if that one loaded.
                        CatAutorizadoresDG = JsonConvert.DeserializeObject<List<CatAutorizaAdminDto>>(response.Data.ToString());
                        await InvokeAsync(StateHasChanged);
                        return;
                    }
                    else
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: ", Detail = response.Message });
                        return;
                    }
                }
                else if(resultDG.StatusCode == HttpStatusCode.Unauthorized)
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                    NavManager.NavigateTo("/Login", false);
                }
                else 
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = resultDG.StatusCode.ToString(), Detail = resultDG.ReasonPhrase});
                    return;
                }
            }
            catch(Exception e)
            {
                // An exception in the first request prevents the second from being sent; one in
                // the second leaves the first list already in place.
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: "+e.Source, Detail = e.Message });
                return;
            }
        }

        /// <summary>
        /// Opens a tooltip anchored at the given element, with options.Text as its text and the
        /// same options object passed again for the remaining settings, so the caller sets
        /// everything in one object.
        /// </summary>
        void ShowTooltip(ElementReference elementReference, TooltipOptions options) => _TooltipService.Open(elementReference, options.Text, options);
    }
}
