/*
 * Drives an admin page for a three-level tree: general clients, the general accounts of a chosen
 * client, and the product accounts of a chosen general account. On start it reads the stored user
 * from browser local storage, sets role permissions and loads the clients; with no stored user, or
 * on any startup error, it goes to /Login. The selectedIndex tab value decides which of the three
 * grids each action works on: search, edit, save, toggle active, insert and cancel. Picking a
 * client fills SelectedClienteGen and picking an account fills selectedCuentaGeneral, and the
 * lower levels need those picks before they can load or insert. Every service call sends
 * Usr.Token, reads a Response envelope and turns the result into a notification, and a 401 reply
 * sends the user to login.
 */
using Blazored.LocalStorage;
using ControlRH.Client.Services;
using ControlRH.Client.Shared;
using ControlRH.Shared.Dto;
using ControlRH.Shared.LoginDtos;
using ControlRH.Shared.Tools;
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using Radzen;
using Radzen.Blazor;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace ControlRH.Client.Pages.AdminArbol
{
    [Layout(typeof(NewMainLayout))]
    [Route("/AdminArbolEstructura")]
    public partial class ArbolEstructura
    {
        /// <summary>
        /// Supplied by NewMainLayout as a cascading value. OnInitializedAsync uses it straight away
        /// to set the header title, so this page needs that layout around it.
        /// </summary>
        [CascadingParameter]
        public NewMainLayout Layout { set; get; }

        [Inject]
        NotificationService _NotificationService { get; set; }
        [Inject]
        TooltipService _TooltipService { get; set; }
        [Inject]
        DialogService DialogService { get; set; }
        [Inject]
        NavigationManager _NavManager { set; get; }
        [Inject]
        ILocalStorageService localStorage { get; set; }
        /// <summary>
        /// These three services return the raw HttpResponseMessage. Each method below checks the
        /// status, parses the Response envelope and chooses the notification itself.
        /// </summary>
        [Inject]
        IServiceClientesGenerales _ServiceClientesGenerales { get; set; }
        [Inject]
        IServiceCuentasGenerales _ServiceCuentasGenerales { get; set; }
        [Inject]
        IServiceCuentaProducto _ServiceCuentaProducto { get; set; }

        /// <summary>
        /// The user record parsed from the local-storage key "Usr". Its Token goes with every
        /// service call, so every fetch, save and toggle assumes OnInitializedAsync has already set
        /// it.
        /// </summary>
        private UsuarioPODto Usr;

        /// <summary>
        /// Starts as true, so the first render shows the loading state until the finally block in
        /// OnInitializedAsync clears it.
        /// </summary>
        private bool isLoading = true;
        /// <summary>
        /// Set to true only while a list is being fetched. Each fetch method clears it in its
        /// finally block, so it can't stay stuck after an error.
        /// </summary>
        private bool isLoadingGrid;

        /// <summary>
        /// Starts with 13 false entries. setPermisosPage swaps in a one-element array for roles 1,
        /// 2, 3, 4 and 7, so for those roles only index 0 exists. Any other role id keeps these 13
        /// false values.
        /// </summary>
        private bool[] permisosArbolEstructura = new bool[13];

        protected override async Task OnInitializedAsync()
        {
            // The title is set and the page re-rendered before the local-storage read is awaited,
            // so the header changes without waiting for the data.
            Layout.HeadBarTitle = "Administración Arbol de Estructura";
            await InvokeAsync(StateHasChanged);

            try
            {
                isLoading = true;

                // GetItemAsync gives null when the key is missing. That is the "not logged in"
                // case, handled by the else branch below.
                var result = await localStorage.GetItemAsync<string>("Usr");

                if (result != null)
                {
                    // Permissions are set from the role before any data is fetched. If the JSON
                    // can't be parsed or permisosUsuario is null, the exception lands in the catch
                    // block and the user is sent to login.
                    Usr = JsonConvert.DeserializeObject<UsuarioPODto>(result);
                    await setPermisosPage(Usr.permisosUsuario.IdCatRoles);

                    // getClientesGenerales catches its own errors and shows them as notifications.
                    // So the catch block below mainly covers the storage, parsing and permission
                    // steps.
                    await getClientesGenerales();
                }
                else
                {
                    // forceLoad false moves to the login route inside the running app, without
                    // reloading the page from the server.
                    _NavManager.NavigateTo("/Login", forceLoad: false);
                }
            }
            catch
            {
                _NavManager.NavigateTo("/Login", forceLoad: false);
            }
            finally
            {
                // Runs after both a redirect and a successful load, so the loading state always
                // ends.
                isLoading = false;
            }
        }

        /// <summary>
        /// Paging text for the Radzen grids: {0} is the current page, {1} the number of pages and
        /// {2} the total number of records. For example, page 2 of 5 with 48 rows reads "Mostrando
        /// página 2 de 5 (total 48 registros)".
        /// </summary>
        private string pagingSummaryFormat = "Mostrando página {0} de {1} <b>(total {2} registros)</b>";

        /// <summary>
        /// The tab index: 0 is general clients, 1 is general accounts and 2 is product accounts.
        /// Every switch below dispatches on it. A value outside 0–2 makes those switches do
        /// nothing.
        /// </summary>
        private int selectedIndex = 0;

        private RadzenDataGrid<CatClienteGeneralDto> gridClientesGen;
        private RadzenDropDown<CatClienteGeneralDto> ClientesGeneralesDrpDwn;
        /// <summary>
        /// The client last passed to getCuentasGenerales. It is the parent for account inserts and
        /// the key for reloading accounts after a save, cancel or search.
        /// </summary>
        private CatClienteGeneralDto SelectedClienteGen;
        List<CatClienteGeneralDto> CatClientesGen = new List<CatClienteGeneralDto>();

        private RadzenDataGrid<CatCuentaGeneralDto> gridCuentasGen;
        private RadzenDropDown<CatCuentaGeneralDto> CuentaGeneralDrpDwn;
        /// <summary>
        /// The account last passed to getCuentasProducto. getCuentasGenerales resets it to null
        /// each time it runs, so after a client is picked or its accounts are reloaded, the product
        /// level needs a new account choice.
        /// </summary>
        private CatCuentaGeneralDto selectedCuentaGeneral;
        List<CatCuentaGeneralDto> CatCuentasGenerales = new List<CatCuentaGeneralDto>();

        private RadzenDataGrid<CuentaProductoDto> gridCuentaProducto;
        List<CuentaProductoDto> CatCuentasProducto = new List<CuentaProductoDto>();        

        /// <summary>
        /// Loads all general clients into CatClientesGen. HTTP success plus Response.Success
        /// replaces the list. Response.Success false shows the server's message. A 401 shows
        /// "Sesión Caducada" and goes to login. Any other status shows its code and reason phrase.
        /// Exceptions become notifications instead of reaching the caller.
        /// </summary>
        public async Task getClientesGenerales()
        {
            try
            {
                isLoadingGrid = true;
                Response Response = null;
                HttpResponseMessage responseHttp = await _ServiceClientesGenerales.getClientesGeneralesService(Usr.Token);
                if (responseHttp.IsSuccessStatusCode)
                {
                    // The body is a Response envelope. Its Success flag decides the branch,
                    // Message is shown to the user, and Data holds the payload.
                    Response = JsonConvert.DeserializeObject<Response>(await responseHttp.Content.ReadAsStringAsync());
                    if (Response.Success)
                    {
                        // Data is turned back into JSON text and parsed a second time into the
                        // typed list. The old list is replaced, not merged, so rows removed on the
                        // server disappear here as well.
                        CatClientesGen = JsonConvert.DeserializeObject<List<CatClienteGeneralDto>>(Response.Data.ToString());
                        await InvokeAsync(StateHasChanged);
                    }
                    else
                    {
                        _NotificationService.Notify(new NotificationMessage
                        {
                            Severity = NotificationSeverity.Error,
                            Summary = "Error: ",
                            Detail = Response.Message
                        });
                    }
                }
                else
                {
                    // Only a 401 is treated as an expired session. Any other failing status shows
                    // the status name as the title, for example "InternalServerError" for a 500,
                    // with the reason phrase as the detail.
                    if (responseHttp.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        _NotificationService.Notify(new NotificationMessage
                        {
                            Severity = NotificationSeverity.Error,
                            Summary = "Sesión Caducada",
                            Detail = "Ingrese Nuevamente"
                        });
                        _NavManager.NavigateTo("/Login", forceLoad: false);

                    }
                    else
                    {
                        _NotificationService.Notify(new NotificationMessage
                        {
                            Severity = NotificationSeverity.Error,
                            Summary = responseHttp.StatusCode.ToString(),
                            Detail = responseHttp.ReasonPhrase
                        });
                    }
                }
            }
            catch (Exception e)
            {
                // Covers network failures and parse errors. The exception's Source goes in the
                // title and its Message in the detail.
                _NotificationService.Notify(new NotificationMessage
                {
                    Severity = NotificationSeverity.Error,
                    Summary = "Error: " + e.Source,
                    Detail = e.Message
                });
            }
            finally
            {
                // Runs on every path, so the grid's loading flag always clears and the page
                // re-renders with whatever list is current.
                isLoadingGrid = false;
                await InvokeAsync(StateHasChanged);
            }
        }
        /// <summary>
        /// Runs when a client is chosen. args is that client, which is stored as SelectedClienteGen
        /// before its general accounts are fetched. A null args only shows a warning and fetches
        /// nothing.
        /// </summary>
        public async Task getCuentasGenerales(object args)
        {
            // The account choice is cleared before the null check, so even an empty pick drops the
            // old account. This keeps the product level from working with an account that belongs
            // to a different client.
            selectedCuentaGeneral = null;
            if (args != null)
            {
                try
                {
                    isLoadingGrid = true;
                    // args must be a CatClienteGeneralDto. A different type throws
                    // InvalidCastException here, inside the try, so it shows up as an error
                    // notification.
                    SelectedClienteGen = (CatClienteGeneralDto)args;
                    Response Response = null;
                    // The whole client object is sent, not just its id. The service decides which
                    // fields it uses to pick the accounts.
                    HttpResponseMessage responseHttp = await _ServiceCuentasGenerales.getCuentasGeneralesAdminService(Usr.Token, SelectedClienteGen);
                    if (responseHttp.IsSuccessStatusCode)
                    {
                        Response = JsonConvert.DeserializeObject<Response>(await responseHttp.Content.ReadAsStringAsync());
                        if (Response.Success)
                        {
                            // Replaces the account list for the new client, so accounts of the
                            // previous client are gone after a successful load.
                            CatCuentasGenerales = JsonConvert.DeserializeObject<List<CatCuentaGeneralDto>>(Response.Data.ToString());
                            await InvokeAsync(StateHasChanged);
                        }
                        else
                        {
                            _NotificationService.Notify(new NotificationMessage
                            {
                                Severity = NotificationSeverity.Error,
                                Summary = "Error: ",
                                Detail = Response.Message
                            });
                        }
                    }
                    else
                    {
                        if (responseHttp.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            _NotificationService.Notify(new NotificationMessage
                            {
                                Severity = NotificationSeverity.Error,
                                Summary = "Sesión Caducada",
                                Detail = "Ingrese Nuevamente"
                            });
                            _NavManager.NavigateTo("/Login", forceLoad: false);

                        }
                        else
                        {
                            _NotificationService.Notify(new NotificationMessage
                            {
                                Severity = NotificationSeverity.Error,
                                Summary = responseHttp.StatusCode.ToString(),
                                Detail = responseHttp.ReasonPhrase
                            });
                        }
                    }
                }
                catch (Exception e)
                {
                    _NotificationService.Notify(new NotificationMessage
                    {
                        Severity = NotificationSeverity.Error,
                        Summary = "Error: " + e.Source,
                        Detail = e.Message
                    });
                }
                finally
                {
                    isLoadingGrid = false;
                    await InvokeAsync(StateHasChanged);
                }
            }
            else
            {
                // Warning, not error: no client is chosen yet, and the current account list stays
                // as it was.
                _NotificationService.Notify(new NotificationMessage
                {
                    Severity = NotificationSeverity.Warning,
                    Summary = "",
                    Detail = "Seleccione Cliente General"
                });
                await InvokeAsync(StateHasChanged);
            }
        }
        /// <summary>
        /// Same flow as getCuentasGenerales, one level down. It stores the chosen general account
        /// and loads its product accounts. Unlike the client level, it clears no other selection.
        /// </summary>
        private async Task getCuentasProducto(object args)
        {            
            if (args != null)
            {
                try
                {
                    isLoadingGrid = true;
                    // The choice is stored before the request, so it stays set even when the fetch
                    // fails. Later searches, inserts and saves use it to reload this level.
                    selectedCuentaGeneral = (CatCuentaGeneralDto)args;
                    Response Response = null;
                    // The full account object goes to the service as the filter for which product
                    // accounts come back.
                    HttpResponseMessage responseHttp = await _ServiceCuentaProducto.getCuentasProductosAdminService(Usr.Token, selectedCuentaGeneral);
                    if (responseHttp.IsSuccessStatusCode)
                    {
                        Response = JsonConvert.DeserializeObject<Response>(await responseHttp.Content.ReadAsStringAsync());
                        if (Response.Success)
                        {
                            // Replaces the product list, dropping the rows of the previously
                            // chosen account.
                            CatCuentasProducto = JsonConvert.DeserializeObject<List<CuentaProductoDto>>(Response.Data.ToString());
                            await InvokeAsync(StateHasChanged);
                        }
                        else
                        {
                            _NotificationService.Notify(new NotificationMessage
                            {
                                Severity = NotificationSeverity.Error,
                                Summary = "Error: ",
                                Detail = Response.Message
                            });
                        }
                    }
                    else
                    {
                        if (responseHttp.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            _NotificationService.Notify(new NotificationMessage
                            {
                                Severity = NotificationSeverity.Error,
                                Summary = "Sesión Caducada",
                                Detail = "Ingrese Nuevamente"
                            });
                            _NavManager.NavigateTo("/Login", forceLoad: false);

                        }
                        else
                        {
                            _NotificationService.Notify(new NotificationMessage
                            {
                                Severity = NotificationSeverity.Error,
                                Summary = responseHttp.StatusCode.ToString(),
                                Detail = responseHttp.ReasonPhrase
                            });
                        }
                    }
                }
                catch (Exception e)
                {
                    _NotificationService.Notify(new NotificationMessage
                    {
                        Severity = NotificationSeverity.Error,
                        Summary = "Error: " + e.Source,
                        Detail = e.Message
                    });
                }
                finally
                {
                    isLoadingGrid = false;
                    await InvokeAsync(StateHasChanged);
                }
            }
            else
            {
                // No account chosen: a warning only, and the product list is left as it was.
                _NotificationService.Notify(new NotificationMessage
                {
                    Severity = NotificationSeverity.Warning,
                    Summary = "",
                    Detail = "Seleccione Cuenta General"
                });
                await InvokeAsync(StateHasChanged);
            }
            
        }

        /// <summary>
        /// Re-runs the fetch for the current tab using the stored choices. For tabs 1 and 2, when
        /// the needed parent isn't chosen, it shows "Campos necesarios faltantes" and makes no
        /// call. For example, with selectedIndex 2 and no account chosen, only the error shows.
        /// </summary>
        private async void buscarDatos()
        {
            switch (selectedIndex)
            {
                case 0: //Cliente General
                    await getClientesGenerales();
                    break;
                case 1: //Cuenta General
                    if (SelectedClienteGen != null)
                    {
                        // Reloading accounts goes through getCuentasGenerales, which also resets
                        // selectedCuentaGeneral. So a search on this tab clears the product-level
                        // choice.
                        await getCuentasGenerales(SelectedClienteGen);
                    }
                    else
                    {
                        _NotificationService.Notify(new NotificationMessage
                        {
                            Severity = NotificationSeverity.Error,
                            Summary = "Error: ",
                            Detail = "Campos necesarios faltantes"
                        });
                    }
                    break;
                case 2: //Cuenta Producto
                    if (selectedCuentaGeneral != null)
                    {
                        await getCuentasProducto(selectedCuentaGeneral);
                    }
                    else
                    {
                        _NotificationService.Notify(new NotificationMessage
                        {
                            Severity = NotificationSeverity.Error,
                            Summary = "Error: ",
                            Detail = "Campos necesarios faltantes"
                        });
                    }
                    break;
            }
        }

        void OnCreateRow(object _args) //creacion de registros
        {
            switch (selectedIndex)
            {
                case 0: //Cliente General
                    
                    break;
                case 1: //Cuenta General
                    
                    break;
                case 2: //Cuenta Producto
                        
                    break;
            }
        }
        void OnUpdateRow(object _args) //actualizacion de registros
        {
            switch (selectedIndex)
            {
                case 0: //Cliente General
                    
                    break;
                case 1: //Cuenta General
                    
                    break;
                case 2: //Cuenta Producto
                    
                    break;
            }
        }

        /// <summary>
        /// Toggles a row's active flag on the current tab. It flips the flag on the row object
        /// first, sends the whole row through the service's update-or-create call, and flips it
        /// back unless the reply parsed with Success true. For example, an active row becomes
        /// inactive and is sent; a 500 reply or a thrown exception turns it back to active.
        /// </summary>
        async void activateOrDeactivate(object _args)
        {
            switch (selectedIndex)
            {
                case 0: //Cliente General
                    CatClienteGeneralDto clienteGen = (CatClienteGeneralDto)_args;
                    // A null flag stays null, because there is no state to flip. True becomes
                    // false and false becomes true.
                    clienteGen.isActive = clienteGen.isActive == null ? null : !(clienteGen.isActive);
                    isLoading = true;
                    // Stays null unless the body was parsed. The check after the catch then treats
                    // a failed status, a thrown exception and Success false the same way: the
                    // change was not taken.
                    Response? Response = null;
                    try
                    {
                        // The same service call creates and updates. The row already exists in the
                        // list, so here it carries the changed flag as an update.
                        HttpResponseMessage responseHttp = await _ServiceClientesGenerales.updateOrCreateClienteGeneralService(Usr.Token, clienteGen);
                        if (responseHttp.IsSuccessStatusCode)
                        {
                            Response = JsonConvert.DeserializeObject<Response>(await responseHttp.Content.ReadAsStringAsync());
                            if (Response.Success)
                            {
                                selectedIndex = 0;
                                _NotificationService.Notify(new NotificationMessage
                                {
                                    Severity = NotificationSeverity.Success,
                                    Summary = "OK: ",
                                    Detail = Response.Message
                                });
                            }
                            else
                            {
                                _NotificationService.Notify(new NotificationMessage
                                {
                                    Severity = NotificationSeverity.Error,
                                    Summary = "Error: ",
                                    Detail = Response.Message
                                });
                            }
                        }
                        else
                        {
                            if (responseHttp.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                _NotificationService.Notify(new NotificationMessage
                                {
                                    Severity = NotificationSeverity.Error,
                                    Summary = "Sesión Caducada",
                                    Detail = "Ingrese Nuevamente"
                                });
                                _NavManager.NavigateTo("/Login", forceLoad: false);
                            }
                            else
                            {
                                _NotificationService.Notify(new NotificationMessage
                                {
                                    Severity = NotificationSeverity.Error,
                                    Summary = responseHttp.StatusCode.ToString(),
                                    Detail = responseHttp.ReasonPhrase
                                });
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        _NotificationService.Notify(new NotificationMessage
                        {
                            Severity = NotificationSeverity.Error,
                            Summary = "Error: " + e.Source,
                            Detail = e.Message
                        });
                    }
                    // Unless the server took the change, the row shows the flag it kept.
                    if (Response?.Success != true)
                        clienteGen.isActive = !(clienteGen.isActive);
                    // The loading flag is cleared after the revert, so the row shows its final
                    // state when the method re-renders at the end.
                    isLoading = false;
                    break;
                case 1: //Cuenta General
                    CatCuentaGeneralDto cuentaGen = (CatCuentaGeneralDto)_args;
                    // IsActive uses the same null rule as the client case: null stays null, and
                    // true and false swap.
                    cuentaGen.IsActive = cuentaGen.IsActive == null ? null : !(cuentaGen.IsActive);
                    isLoading = true;
                    // A switch block is one scope, so this variable is also visible in case 2,
                    // which assigns it rather than declaring it again.
                    Response? responseCuenta = null;

                    try
                    {
                        HttpResponseMessage responseHttp = await _ServiceCuentasGenerales.updateOrCreateCuentaGeneralService(Usr.Token, cuentaGen);
                        if (responseHttp.IsSuccessStatusCode)
                        {
                            responseCuenta = JsonConvert.DeserializeObject<Response>(await responseHttp.Content.ReadAsStringAsync());
                            if (responseCuenta.Success)
                            {
                                selectedIndex = 1;
                                _NotificationService.Notify(new NotificationMessage
                                {
                                    Severity = NotificationSeverity.Success,
                                    Summary = "OK: ",
                                    Detail = responseCuenta.Message
                                });
                            }
                            else
                            {
                                _NotificationService.Notify(new NotificationMessage
                                {
                                    Severity = NotificationSeverity.Error,
                                    Summary = "Error: ",
                                    Detail = responseCuenta.Message
                                });
                            }
                        }
                        else
                        {
                            if (responseHttp.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                _NotificationService.Notify(new NotificationMessage
                                {
                                    Severity = NotificationSeverity.Error,
                                    Summary = "Sesión Caducada",
                                    Detail = "Ingrese Nuevamente"
                                });
                                _NavManager.NavigateTo("/Login", forceLoad: false);
                            }
                            else
                            {
                                _NotificationService.Notify(new NotificationMessage
                                {
                                    Severity = NotificationSeverity.Error,
                                    Summary = responseHttp.StatusCode.ToString(),
                                    Detail = responseHttp.ReasonPhrase
                                });
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        _NotificationService.Notify(new NotificationMessage
                        {
                            Severity = NotificationSeverity.Error,
                            Summary = "Error: " + e.Source,
                            Detail = e.Message
                        });
                    }
                    // Unless the server took the change, the row shows the flag it kept.
                    if (responseCuenta?.Success != true)
                        cuentaGen.IsActive = !(cuentaGen.IsActive);
                    isLoading = false;
                    break;
                case 2: //Cuenta Producto

                    CuentaProductoDto cuentaProducto = (CuentaProductoDto)_args;
                    cuentaProducto.IsActive = cuentaProducto.IsActive == null ? null : !(cuentaProducto.IsActive);
                    isLoading = true;
                    // Case 2 arrives here without running case 1's initializer, so the variable is
                    // set to null before use. The revert check below then sees null when the
                    // request fails before a body is parsed.
                    responseCuenta = null;

                    try
                    {
                        HttpResponseMessage responseHttp = await _ServiceCuentaProducto.updateOrCreateCuentaProductoService(Usr.Token, cuentaProducto);
                        if (responseHttp.IsSuccessStatusCode)
                        {
                            responseCuenta = JsonConvert.DeserializeObject<Response>(await responseHttp.Content.ReadAsStringAsync());
                            if (responseCuenta.Success)
                            {
                                selectedIndex = 2;
                                _NotificationService.Notify(new NotificationMessage
                                {
                                    Severity = NotificationSeverity.Success,
                                    Summary = "OK: ",
                                    Detail = responseCuenta.Message
                                });
                            }
                            else
                            {
                                _NotificationService.Notify(new NotificationMessage
                                {
                                    Severity = NotificationSeverity.Error,
                                    Summary = "Error: ",
                                    Detail = responseCuenta.Message
                                });
                            }
                        }
                        else
                        {
                            if (responseHttp.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                _NotificationService.Notify(new NotificationMessage
                                {
                                    Severity = NotificationSeverity.Error,
                                    Summary = "Sesión Caducada",
                                    Detail = "Ingrese Nuevamente"
                                });
                                _NavManager.NavigateTo("/Login", forceLoad: false);
                            }
                            else
                            {
                                _NotificationService.Notify(new NotificationMessage
                                {
                                    Severity = NotificationSeverity.Error,
                                    Summary = responseHttp.StatusCode.ToString(),
                                    Detail = responseHttp.ReasonPhrase
                                });
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        _NotificationService.Notify(new NotificationMessage
                        {
                            Severity = NotificationSeverity.Error,
                            Summary = "Error: " + e.Source,
                            Detail = e.Message
                        });
                    }
                    // Unless the server took the change, the row shows the flag it kept.
                    if (responseCuenta?.Success != true)
                        cuentaProducto.IsActive = !(cuentaProducto.IsActive);
                    isLoading = false;
                    break;
            }
            // One re-render after any branch, so the row shows either the accepted flag or the
            // reverted one.
            await InvokeAsync(StateHasChanged);
        }


        /// <summary>
        /// Puts the given row into Radzen inline edit mode on the current tab's grid. args must be
        /// that tab's row type. Nothing here catches a wrong type, so an InvalidCastException would
        /// reach the caller.
        /// </summary>
        async Task EditRow(object _args)
        {
            switch (selectedIndex)
            {
                case 0:
                    await gridClientesGen.EditRow((CatClienteGeneralDto)_args);
                    break;
                case 1:
                    await gridCuentasGen.EditRow((CatCuentaGeneralDto)_args);
                    break;
                case 2:
                    await gridCuentaProducto.EditRow((CuentaProductoDto)_args);
                    break;
            }
        }

        /// <summary>
        /// Persists a row that was edited or newly inserted, using the update-or-create call for
        /// the current level. Whatever the outcome, it then reloads that level's list from the
        /// server, so the grid shows stored data and any edit that failed to save disappears from
        /// view.
        /// </summary>
        async Task SaveRow(object _args)
        {
            switch (selectedIndex)
            {
                case 0:
                    CatClienteGeneralDto clienteGen = (CatClienteGeneralDto)_args;
                    isLoading = true;
                    Response? Response = null;
                    try
                    {
                        // A new row from InsertRow and an edited row take the same path. The
                        // server tells them apart from the row's contents.
                        HttpResponseMessage responseHttp = await _ServiceClientesGenerales.updateOrCreateClienteGeneralService(Usr.Token, clienteGen);
                        if (responseHttp.IsSuccessStatusCode)
                        {
                            Response = JsonConvert.DeserializeObject<Response>(await responseHttp.Content.ReadAsStringAsync());
                            if (Response.Success)
                            {
                                selectedIndex = 0;
                                _NotificationService.Notify(new NotificationMessage
                                {
                                    Severity = NotificationSeverity.Success,
                                    Summary = "OK: ",
                                    Detail = Response.Message
                                });
                            }
                            else
                            {
                                _NotificationService.Notify(new NotificationMessage
                                {
                                    Severity = NotificationSeverity.Error,
                                    Summary = "Error: ",
                                    Detail = Response.Message
                                });
                            }
                        }
                        else
                        {
                            if (responseHttp.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                _NotificationService.Notify(new NotificationMessage
                                {
                                    Severity = NotificationSeverity.Error,
                                    Summary = "Sesión Caducada",
                                    Detail = "Ingrese Nuevamente"
                                });
                                _NavManager.NavigateTo("/Login", forceLoad: false);
                            }
                            else
                            {
                                _NotificationService.Notify(new NotificationMessage
                                {
                                    Severity = NotificationSeverity.Error,
                                    Summary = responseHttp.StatusCode.ToString(),
                                    Detail = responseHttp.ReasonPhrase
                                });
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        _NotificationService.Notify(new NotificationMessage
                        {
                            Severity = NotificationSeverity.Error,
                            Summary = "Error: " + e.Source,
                            Detail = e.Message
                        });
                    }
                    isLoading = false;
                    // The reload runs after both success and failure. This also ends inline edit
                    // mode, because the grid gets fresh objects.
                    await getClientesGenerales();
                    break;
                case 1:
                    CatCuentaGeneralDto cuentaGen = (CatCuentaGeneralDto)_args;
                    isLoading = true;
                    Response? responseCuenta = null;

                    try
                    {
                        HttpResponseMessage responseHttp = await _ServiceCuentasGenerales.updateOrCreateCuentaGeneralService(Usr.Token, cuentaGen);
                        if (responseHttp.IsSuccessStatusCode)
                        {
                            responseCuenta = JsonConvert.DeserializeObject<Response>(await responseHttp.Content.ReadAsStringAsync());
                            if (responseCuenta.Success)
                            {
                                selectedIndex = 1;
                                _NotificationService.Notify(new NotificationMessage
                                {
                                    Severity = NotificationSeverity.Success,
                                    Summary = "OK: ",
                                    Detail = responseCuenta.Message
                                });
                            }
                            else
                            {
                                _NotificationService.Notify(new NotificationMessage
                                {
                                    Severity = NotificationSeverity.Error,
                                    Summary = "Error: ",
                                    Detail = responseCuenta.Message
                                });
                            }
                        }
                        else
                        {
                            if (responseHttp.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                _NotificationService.Notify(new NotificationMessage
                                {
                                    Severity = NotificationSeverity.Error,
                                    Summary = "Sesión Caducada",
                                    Detail = "Ingrese Nuevamente"
                                });
                                _NavManager.NavigateTo("/Login", forceLoad: false);
                            }
                            else
                            {
                                _NotificationService.Notify(new NotificationMessage
                                {
                                    Severity = NotificationSeverity.Error,
                                    Summary = responseHttp.StatusCode.ToString(),
                                    Detail = responseHttp.ReasonPhrase
                                });
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        _NotificationService.Notify(new NotificationMessage
                        {
                            Severity = NotificationSeverity.Error,
                            Summary = "Error: " + e.Source,
                            Detail = e.Message
                        });
                    }
                    isLoading = false;
                    // Reloading accounts through getCuentasGenerales clears selectedCuentaGeneral.
                    // After saving a general account, a product account has to be chosen again.
                    await getCuentasGenerales(SelectedClienteGen);
                    break;
                case 2:
                    CuentaProductoDto cuentaProducto = (CuentaProductoDto)_args;
                    isLoading = true;
                    // responseCuenta here is the variable declared in case 1, shared through the
                    // switch scope. It is only read inside the try, after a body has been parsed
                    // into it.
                    try
                    {
                        HttpResponseMessage responseHttp = await _ServiceCuentaProducto.updateOrCreateCuentaProductoService(Usr.Token, cuentaProducto);
                        if (responseHttp.IsSuccessStatusCode)
                        {
                            responseCuenta = JsonConvert.DeserializeObject<Response>(await responseHttp.Content.ReadAsStringAsync());
                            if (responseCuenta.Success)
                            {
                                selectedIndex = 2;
                                _NotificationService.Notify(new NotificationMessage
                                {
                                    Severity = NotificationSeverity.Success,
                                    Summary = "OK: ",
                                    Detail = responseCuenta.Message
                                });
                            }
                            else
                            {
                                _NotificationService.Notify(new NotificationMessage
                                {
                                    Severity = NotificationSeverity.Error,
                                    Summary = "Error: ",
                                    Detail = responseCuenta.Message
                                });
                            }
                        }
                        else
                        {
                            if (responseHttp.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                _NotificationService.Notify(new NotificationMessage
                                {
                                    Severity = NotificationSeverity.Error,
                                    Summary = "Sesión Caducada",
                                    Detail = "Ingrese Nuevamente"
                                });
                                _NavManager.NavigateTo("/Login", forceLoad: false);
                            }
                            else
                            {
                                _NotificationService.Notify(new NotificationMessage
                                {
                                    Severity = NotificationSeverity.Error,
                                    Summary = responseHttp.StatusCode.ToString(),
                                    Detail = responseHttp.ReasonPhrase
                                });
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        _NotificationService.Notify(new NotificationMessage
                        {
                            Severity = NotificationSeverity.Error,
                            Summary = "Error: " + e.Source,
                            Detail = e.Message
                        });
                    }
                    isLoading = false;
                    // Reloads products for the stored account. If none is chosen,
                    // getCuentasProducto shows its "Seleccione Cuenta General" warning instead.
                    await getCuentasProducto(selectedCuentaGeneral);
                    break;
            }
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Leaves edit mode and then refetches the list. Inline edits change the row object itself,
        /// so only the reload brings back the server's values. The fetches are not awaited, so this
        /// method returns before the reload finishes.
        /// </summary>
        private void CancelEditRow(object _args)
        {
            switch (selectedIndex)
            {
                case 0:
                    gridClientesGen.CancelEditRow((CatClienteGeneralDto)_args);
                    getClientesGenerales();
                    break;
                case 1:
                    gridCuentasGen.CancelEditRow((CatCuentaGeneralDto)_args);
                    // Also clears selectedCuentaGeneral through getCuentasGenerales, just as a
                    // save on this tab does.
                    getCuentasGenerales(SelectedClienteGen);
                    break;
                case 2:
                    gridCuentaProducto.CancelEditRow((CuentaProductoDto)_args);
                    getCuentasProducto(selectedCuentaGeneral);
                    break;
            }
        }
         
        /// <summary>
        /// Adds a new, unsaved row to the current tab's grid. It starts active and carries its
        /// parent's id. Nothing is sent to the server until SaveRow runs for it.
        /// </summary>
        private async Task InsertRow()
        {
            switch (selectedIndex)
            {
                case 0: //Cliente General
                    CatClienteGeneralDto itemClienteGen = new CatClienteGeneralDto();
                    itemClienteGen.isActive = true;
                    gridClientesGen.InsertRow(itemClienteGen);
                    break;
                case 1: //Cuenta General
                    if (SelectedClienteGen != null)
                    {
                        CatCuentaGeneralDto ItemCuentaGen = new CatCuentaGeneralDto();
                        ItemCuentaGen.IsActive = true;
                        // Links the new account to the chosen client, so the save creates it under
                        // that client.
                        ItemCuentaGen.IdCatClienteGeneral = SelectedClienteGen.IdCatClienteGeneral;
                        gridCuentasGen.InsertRow(ItemCuentaGen);
                    }
                    else
                    {
                        _NotificationService.Notify(new NotificationMessage
                        {
                            Severity = NotificationSeverity.Error,
                            Summary = "Error: ",
                            Detail = "Campos necesarios faltantes"
                        });
                    }
                    break;
                case 2: //Cuenta Producto
                    // The product level needs both choices. selectedCuentaGeneral is cleared
                    // whenever a client's accounts reload, so in practice a fresh account choice
                    // is needed after changing clients.
                    if (SelectedClienteGen != null && selectedCuentaGeneral != null)
                    {
                        CuentaProductoDto itemCuentaProd = new CuentaProductoDto();
                        itemCuentaProd.IsActive = true;
                        // Only the parent account's id goes into the new product row. The client
                        // is linked through that account.
                        itemCuentaProd.IdCatCuentaGeneral = selectedCuentaGeneral.IdCatCuentaGeneral;                        
                        gridCuentaProducto.InsertRow(itemCuentaProd);
                    }
                    else
                    {
                        _NotificationService.Notify(new NotificationMessage
                        {
                            Severity = NotificationSeverity.Error,
                            Summary = "Error: ",
                            Detail = "Campos necesarios faltantes"
                        });
                    }
                    break;
            }

        }



        //Validacion de permiso de ingreso a pagina
        private async Task setPermisosPage(int IdRol)
        {
            // Maps role tests to actions. Every entry is checked in the order it was added and
            // every match runs, but each test is an exact equality, so at most one action runs.
            // For example, IdRol 2 gives a one-element array holding true, IdRol 4 gives one
            // holding false, and IdRol 9 leaves the array unchanged.
            Dictionary<Predicate<int>, Action> PermisosRoles = new Dictionary<Predicate<int>, Action>();

            PermisosRoles.Add(Id => Id == 1, () =>
            {
                permisosArbolEstructura = new bool[1] { true };
            });

            PermisosRoles.Add(Id => Id == 2, () =>
            {
                permisosArbolEstructura = new bool[1] { true };
            });

            PermisosRoles.Add(Id => Id == 7, () =>
            {
                permisosArbolEstructura = new bool[1] { false };
            });

            PermisosRoles.Add(Id => Id == 3, () =>
            {
                permisosArbolEstructura = new bool[1] { false };                
            });

            PermisosRoles.Add(Id => Id == 4, () =>
            {
                permisosArbolEstructura = new bool[1] { false };
            });

            foreach (var Rol in PermisosRoles)
            {
                if (Rol.Key(IdRol))
                {
                    Rol.Value();
                }
            }

            return;
        }


        /// <summary>
        /// Opens a Radzen tooltip anchored at the given element, using options.Text as its content
        /// and passing the same options along for placement and styling.
        /// </summary>
        void ShowTooltip(ElementReference elementReference, TooltipOptions options) => _TooltipService.Open(elementReference, options.Text, options);
    }
}
