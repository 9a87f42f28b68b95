/*
 * Backs a Blazor form, shown in a Radzen side dialog, that builds one ActivacionDetalleDto
 * describing a block of positions from three sections: general data (count, GCLAVE root, category,
 * description, days and hours), pay and benefits, and region, state and locality. On start it
 * loads the regions and the category catalogue for the selected account. It then either starts
 * blank, loads a stored entry for editing, or copies a stored entry without its count and
 * location, depending on which fields of _positionInForm are filled. Each section has a check
 * method that records its result in isValidForm and reports the first missing field through
 * NotificationService. checkFormPos runs the checks and builds the entry, and a second click
 * rebuilds it, commits it to the caller's dataDetalle2addInForm list and closes the dialog.
 */
using ControlRH.Client.Services;
using ControlRH.Shared.Dto;
using ControlRH.Shared.LoginDtos;
using ControlRH.Shared.Tools;
using global::Microsoft.AspNetCore.Components;
using global::Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;
using Radzen;
using Radzen.Blazor;
using System.Globalization;
using System.Net;

namespace ControlRH.Client.Components
{
    public partial class FormatoPosicion
    {
        /// <summary>
        /// False while OnInitializedAsync loads catalogues and fills the form; it is set true only
        /// after every load step has returned.
        /// </summary>
        private bool isready;
        /// <summary>
        /// Entry under construction. checkFormPos fills it on the first click and swaps in a fresh
        /// instance before rebuilding on the confirming click, and that final instance is the
        /// object placed in the caller's list.
        /// </summary>
        private ActivacionDetalleDto newPosicionInForm = new();

        /// <summary>
        /// Used only to close the side dialog once the entry has been committed.
        /// </summary>
        [Inject]
        DialogService subService { get; set; }

        [Inject]
        NotificationService NotificationService { get; set; }

        [Inject]
        NavigationManager NavManager { get; set; }

        /// <summary>
        /// Supplies regions, states, localities, the next GCLAVE consecutive and the week-day text;
        /// every call passes Usr.Token.
        /// </summary>
        [Inject]
        IServiceActivaciones _ServiceActivaciones { get; set; }

        /// <summary>
        /// Loads the category catalogue, with its default pay values, for the selected account.
        /// </summary>
        [Inject]
        IServiceCatPuesto _ServiceCatPuestos { get; set; }

        /// <summary>
        /// Its Token goes with every service call; each call reads it inside a try block, so a
        /// missing Usr ends as an error notification.
        /// </summary>
        [Parameter]
        public UsuarioPODto ? Usr { get; set; }

        /// <summary>
        /// Pending entries owned by the caller. This component reads it to continue consecutive
        /// numbering and, on the confirming click, adds or replaces one entry in it.
        /// </summary>
        [Parameter]
        public List<ActivacionDetalleDto>? dataDetalle2addInForm { get; set; }

        /// <summary>
        /// Null opens a blank form. An entry with vacancies, region and locality set is edited; any
        /// other entry has its general and economic data copied into a new one.
        /// </summary>
        [Parameter]
        public ActivacionDetalleDto? _positionInForm { get; set; }

        /// <summary>
        /// Passed unchanged to the category service, so the catalogue and its default pay follow
        /// this account.
        /// </summary>
        [Parameter]
        public CuentaProductoDto? _selectedCuenta { get; set; }

        /// <summary>
        /// Slots 0, 1 and 2 hold the results of the general, economic and geographic checks; slot 3
        /// is true only after a complete entry has been built and is waiting for the confirming
        /// click.
        /// </summary>
        bool[] isValidForm = new bool[4];

        protected override async Task OnInitializedAsync()
        {
            isready = false;
            // Regions load first because setForm4Edit looks the stored region up in CatRegiones.
            await getRegiones();
            // The category catalogue has to be present before setForm4Edit or setForm4Copy search
            // it for the stored category.
            await getPuesto(_selectedCuenta);
            if (_positionInForm == null)
            {
                // A blank entry gets the advancing button and only accInfoGen set.
                newPosicionInForm = new ActivacionDetalleDto();
                bttnText = "Continuar";
                bttnIcon = "arrow_forward_ios";
                bttnStyle = "background: blueviolet;width:10rem;";
                accInfoGen = true;
            }
            else if (_positionInForm.CantidadVacantes != 0 && _positionInForm.IdCatRegion != 0 && _positionInForm.IdCatRegion != 0 && _positionInForm.IdCatLocalidad != 0)
            {
                await setForm4Edit(_positionInForm);
            }
            else
            {
                await setForm4Copy(_positionInForm);
            }
            isready = true;
            // Requests a render now that isready is true and the fields are filled.
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Fills all three sections from a stored entry, sets the three section flags, and leaves
        /// the button on Continuar so the first click of checkFormPos rebuilds the entry from these
        /// fields.
        /// </summary>
        public async Task setForm4Edit(ActivacionDetalleDto _position)
        {
            // In edit mode checkFormPos may keep this entry's consecutive block and replaces the
            // entry in the list instead of adding another.
            isEdit = true;
            cantPosiciones = _position.CantidadVacantes;
            raizGClave = _position.raiz_GCLAVE;
            // Loaded for display; checkFormPos reads the block again from _positionInForm when it
            // decides whether to keep it.
            consecInicial = _position.ConsecutivoInicial.Value;
            consecFinal = _position.ConsecutivoFinal.Value;
            // Reloads the catalogue for the account right before the category lookup below.
            await getPuesto(_selectedCuenta);
            // First throws if the stored IdCatPuesto is not in the catalogue for this account. If
            // the catalogue failed to load, the category stays empty and checkInfoGeneralPos names it.
            selectedCategoria = CatCategorias?.First(o => o.IdCatPuesto == _position.IdCatPuesto);
            // This call overwrites the description, function and every economic field with the
            // category defaults, so the stored values are assigned after it to take their place.
            await validateCategoria(selectedCategoria);
            posicion = _position.PosicionDescripcion;
            funcionEspecifica = _position.FuncionEspecificaDesc;
            isFixedDays = _position.isDiasFijo;
            if (isFixedDays)
            {
                // Stored day lists end with a comma, as checkFormPos writes them; trimming it
                // first keeps an empty item away from int.Parse. For "1,3,5," this yields 1, 3 and
                // 5.
                if (_position.IdsWeekDays.EndsWith(","))
                {
                    selectedDiasLaborables = _position.IdsWeekDays.TrimEnd(',').Split(",").Select(int.Parse);
                }
                else
                {
                    selectedDiasLaborables = _position.IdsWeekDays.Split(",").Select(int.Parse);
                }
                // Recomputes the counts that checkFormPos copies; three working days give 3
                // working and 4 rest days.
                checkTotalDays();
            }

            isFixedHours = _position.IsHorarioFijo;
            if (isFixedHours)
            {
                // The times were stored with DateTime.ToString in the current culture and are read
                // back with DateTime.Parse, which also uses the current culture.
                horarioEntrada = DateTime.Parse(_position.HorarioEntrada);
                horarioSalida = DateTime.Parse(_position.HorarioSalida);
            }
            accInfoGen = true;

            // Assigned after validateCategoria so the stored amounts replace the catalogue
            // defaults it wrote.
            sueldoBase = _position.SueldoDiarioBase;
            incentivoFijoDiario = _position.incentivoFijoDiario;
            ayudas = _position.Ayudas;
            ayudaDespensa = _position.AyudaDespensa;
            ayudaTransporteGasolina = _position.AyudaTransporteGasolina;
            ayudaTelefonia = _position.AyudaTelefonia;
            premios = _position.Premios;
            premioAsistencia = _position.PremioAsistencia;
            premioPuntualidad = _position.PremioPuntualidad;
            ayudaAdicional = _position.ApoyoAdicional;
            ayudaUnicoPago = _position.ApoyoAdicionalCant;
            primaDominical = _position.PrimaDominical;
            accInfoEcon = true;

            // The cascade must run in this order: getEstados stores selectedRegion and clears
            // selectedEstado before loading CatEstados, and getLocalidades clears
            // selectedLocalidad before loading CatLocalidades, so each selection is made only
            // after its own loader has returned.
            selectedRegion = CatRegiones.FirstOrDefault(o => o.IdCatRegion == _position.IdCatRegion);
            await getEstados(selectedRegion);
            selectedEstado = CatEstados.FirstOrDefault(o => o.IdCatEstado == _position.IdCatEstado);
            await getLocalidades(selectedEstado);
            selectedLocalidad = CatLocalidades.FirstOrDefault(o => o.IdCatLocalidad == _position.IdCatLocalidad);
            accInfoGeo = true;

            bttnText = "Continuar";
            bttnIcon = "arrow_forward_ios";
            bttnStyle = "background: blueviolet;width:10rem;";
        }

        /// <summary>
        /// Starts a new entry from a stored one. Category, description, days, hours and pay are
        /// taken, but not the vacancy count, the consecutive block or the location, so
        /// checkInfoGeneralPos and checkInfoGeograficaPos ask for those.
        /// </summary>
        public async Task setForm4Copy(ActivacionDetalleDto _position)
        {
            // Makes checkFormPos add the result as a new list entry and fetch a new consecutive
            // block for it.
            isCopy = true;
            raizGClave = _position.raiz_GCLAVE;
            await getPuesto(_selectedCuenta);
            selectedCategoria = CatCategorias?.First(o => o.IdCatPuesto == _position.IdCatPuesto);
            // As in setForm4Edit, the stored description and pay below replace the defaults this
            // call writes.
            await validateCategoria(selectedCategoria);
            posicion = _position.PosicionDescripcion;
            funcionEspecifica = _position.FuncionEspecificaDesc;
            isFixedDays = _position.isDiasFijo;
            if (isFixedDays)
            {
                if (_position.IdsWeekDays.EndsWith(","))
                {
                    selectedDiasLaborables = _position.IdsWeekDays.TrimEnd(',').Split(",").Select(int.Parse);
                }
                else
                {
                    selectedDiasLaborables = _position.IdsWeekDays.Split(",").Select(int.Parse);
                }
                checkTotalDays();
            }

            isFixedHours = _position.IsHorarioFijo;
            if (isFixedHours)
            {
                horarioEntrada = DateTime.Parse(_position.HorarioEntrada);
                horarioSalida = DateTime.Parse(_position.HorarioSalida);
            }
            accInfoGen = true;

            sueldoBase = _position.SueldoDiarioBase;
            incentivoFijoDiario = _position.incentivoFijoDiario;
            ayudas = _position.Ayudas;
            ayudaDespensa = _position.AyudaDespensa;
            ayudaTransporteGasolina = _position.AyudaTransporteGasolina;
            ayudaTelefonia = _position.AyudaTelefonia;
            premios = _position.Premios;
            premioAsistencia = _position.PremioAsistencia;
            premioPuntualidad = _position.PremioPuntualidad;
            ayudaAdicional = _position.ApoyoAdicional;
            ayudaUnicoPago = _position.ApoyoAdicionalCant;
            primaDominical = _position.PrimaDominical;
            // Geography is not copied, so accInfoGeo is left as it was.
            accInfoEcon = true;

            bttnText = "Continuar";
            bttnIcon = "arrow_forward_ios";
            bttnStyle = "background: blueviolet;width:10rem;";
        }

        /// <summary>
        /// Keeps the root uppercase; root comparisons in checkFormPos and obtenerConsecInicialGLAVE
        /// are case-sensitive, so "abc" typed through this handler joins the block of "ABC".
        /// </summary>
        private async void capitalizeGCLAVE(object args)
        {
            String inputVal = (String)args;
            raizGClave = inputVal.ToUpper();
        }

        /// <summary>
        /// Requires selectedDiasLaborables to be set. Five working days give 5 working and 2 rest
        /// days.
        /// </summary>
        private async void checkTotalDays()
        {
            totalDiasLaborables = selectedDiasLaborables.Count();
            totalDiasDescanso = 7 - totalDiasLaborables;
        }

        /// <summary>
        /// Checks the general section in display order and stops at the first empty field. Null and
        /// zero positions both count as missing, and the day and hour fields are required only
        /// while fixed days or fixed hours are on.
        /// </summary>
        public async Task checkInfoGeneralPos()
        {
            try
            {
                if (!cantPosiciones.HasValue || cantPosiciones == 0)
                    throw new CustomException($"Ingrese una Cantidad de Posiciones.", $"Campo Cantidad de Posiciones.");

                if (raizGClave == null || raizGClave == "")
                    throw new CustomException($"Ingrese Raiz GCLAVE.", $"Campo Raiz GCLAVE.");

                if (selectedCategoria == null)
                    throw new CustomException($"Ingrese una Categoría.", $"Campo Categoría.");

                if (posicion == null || posicion == "")
                    throw new CustomException($"Ingrese una Posición.", $"Campo Posición.");

                if (funcionEspecifica == null || funcionEspecifica == "")
                    throw new CustomException($"Ingrese una Función especifíca.", $"Campo Función especifíca.");

                if (isFixedDays)
                {
                    if (selectedDiasLaborables == null)
                        throw new CustomException($"Seleccione los dias Laborables.", $"Campo Dias a Laborar.");

                    if (selectedDiasLaborables.Count() <= 0)
                        throw new CustomException($"Seleccione los dias Laborables.", $"Campo Dias a Laborar.");
                }

                if (isFixedHours)
                {
                    if (!horarioEntrada.HasValue)
                        throw new CustomException($"Ingrese Horario de Entrada.", $"Campo Horario de Entrada.");

                    if (!horarioSalida.HasValue)
                        throw new CustomException($"Ingrese Horario de Salida.", $"Campo Horario de Salida.");

                }

                isValidForm[0] = true;
                await InvokeAsync(StateHasChanged);
            }
            catch (CustomException x)
            {
                // A failure also clears slot 3, so an entry built earlier has to be rebuilt and
                // confirmed again; only accInfoGen is changed, and the other section flags stay as
                // they were.
                isValidForm[0] = false;
                isValidForm[3] = false;
                accInfoGen = true;
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = $"Error: {x.CustomSource}", Detail = x.Message });
            }
        }

        /// <summary>
        /// Rounds a typed amount to two decimals whatever the current separator: "." is swapped for
        /// the culture's separator, parsed in the current culture, formatted with F2, turned back
        /// to "." and parsed invariantly. With "," as separator, "12.348" becomes "12,348", then
        /// 12.348, "12,35", "12.35" and 12.35.
        /// </summary>
        private decimal? MyDecimalFormatConvert(string value)
        {
            var separadorDecimal = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            var tempConvert = decimal.Parse(value.Replace(".", separadorDecimal)).ToString("F2").Replace(",", ".");
            return decimal.Parse(tempConvert, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Turning the benefits switch off clears the three amounts, so they come back empty if it
        /// is turned on again; checkFormPos copies them only while the switch is on.
        /// </summary>
        private async void toogleAyudasEconomicas()
        {
            if (!ayudas)
            {
                ayudaDespensa = null;
                ayudaTransporteGasolina = null;
                ayudaTelefonia = null;
            }

        }

        /// <summary>
        /// Same as the benefits switch, for the attendance and punctuality awards.
        /// </summary>
        private async void tooglePremiosEconomicos()
        {
            if (!premios)
            {
                premioAsistencia = null;
                premioPuntualidad = null;
            }
        }
        /// <summary>
        /// Same again for the single extra payment.
        /// </summary>
        private async void toogleAyudasAdicional()
        {
            if (!ayudaAdicional)
            {
                ayudaUnicoPago = null;
            }
        }

        /// <summary>
        /// Only base pay and the daily incentive are required; benefit and award amounts are not
        /// checked.
        /// </summary>
        public async Task checkInfoEconomicaPos()
        {
            try
            {
                if (!sueldoBase.HasValue)
                    throw new CustomException($"Ingrese un Sueldo Base.", $"Campo Sueldo Base.");

                if (!incentivoFijoDiario.HasValue)
                    throw new CustomException($"Ingrese un Incentivo Fijo Diario.", $"Campo Incentivo Fijo Diario.");

                isValidForm[1] = true;
                await InvokeAsync(StateHasChanged);
            }
            catch (CustomException x)
            {
                // Unlike the general check, a failure here also clears the other two section
                // flags, leaving only the economic one set.
                isValidForm[1] = false;
                isValidForm[3] = false;
                accInfoGen = false;
                accInfoEcon = true;
                accInfoGeo = false;
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = $"Error: {x.CustomSource}", Detail = x.Message });
            }
        }

        /// <summary>
        /// Each loader in this class follows one pattern: a successful HTTP response is read as a
        /// Response envelope and, when Success is true, the ToString text of its Data is
        /// deserialized as the typed list. A 401 reports the ended session and navigates to /Login;
        /// other failures and exceptions only notify and leave the list as it was, which on first
        /// load is null.
        /// </summary>
        public async Task getRegiones()
        {
            try
            {
                Response Result = null;
                HttpResponseMessage Response = await _ServiceActivaciones.getRegionesService(Usr.Token);
                if (Response.IsSuccessStatusCode)
                {
                    var Content = await Response.Content.ReadAsStringAsync();
                    Result = JsonConvert.DeserializeObject<Response>(Content);

                    if (Result.Success)
                    {
                        var _datos = Result.Data.ToString();
                        CatRegiones = JsonConvert.DeserializeObject<List<RegionDto>>(_datos);
                        await InvokeAsync(StateHasChanged);
                    }
                    else
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = $"Error: ", Detail = Result.Message });
                    }
                }
                else
                {
                    if (Response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                        // The method still returns normally after navigating, so the remaining
                        // steps of OnInitializedAsync run.
                        NavManager.NavigateTo("/Login");
                    }
                    else
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = Response.StatusCode.ToString(), Detail = Response.ReasonPhrase });
                    }
                }
            }
            catch (Exception x)
            {
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = $"Error: {x.Source}", Detail = x.Message });
            }
        }

        /// <summary>
        /// The Change handler and setForm4Edit both call this. A null argument clears the region,
        /// state and locality, so checkInfoGeograficaPos names the missing region.
        /// </summary>
        public async Task getEstados(object args)
        {
            if (args != null)
            {
                try
                {
                    // The region is stored and the old state cleared before the request, so the
                    // state list always belongs to the region shown.
                    selectedRegion = (RegionDto)args;
                    selectedEstado = null;
                    Response Result = null;
                    HttpResponseMessage Response = await _ServiceActivaciones.getEstadosService(Usr.Token, selectedRegion);
                    if (Response.IsSuccessStatusCode)
                    {
                        var Content = await Response.Content.ReadAsStringAsync();
                        Result = JsonConvert.DeserializeObject<Response>(Content);

                        if (Result.Success)
                        {
                            var _datos = Result.Data.ToString();
                            CatEstados = JsonConvert.DeserializeObject<List<EstadoDto>>(_datos);
                            await InvokeAsync(StateHasChanged);
                        }
                        else
                        {
                            NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = $"Error: ", Detail = Result.Message });
                        }
                    }
                    else
                    {
                        if (Response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                            NavManager.NavigateTo("/Login");
                        }
                        else
                        {
                            NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = Response.StatusCode.ToString(), Detail = Response.ReasonPhrase });
                        }
                    }
                }
                catch (Exception x)
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = $"Error: {x.Source}", Detail = x.Message });
                }
            }
            else
            {
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Warning, Summary = "", Detail = "Seleccione Cliente" });
                selectedRegion = null;
                selectedEstado = null;
                selectedLocalidad = null;
                await InvokeAsync(StateHasChanged);
            }
        }
        public async Task getLocalidades(object args)
        {
            if (args != null)
            {
                try
                {
                    // The state is stored and the old locality cleared before the request, as
                    // getEstados does one level up.
                    selectedEstado = (EstadoDto)args;
                    selectedLocalidad = null;
                    Response Result = null;
                    HttpResponseMessage Response = await _ServiceActivaciones.getLocalidadesService(Usr.Token, selectedEstado);
                    if (Response.IsSuccessStatusCode)
                    {
                        var Content = await Response.Content.ReadAsStringAsync();
                        Result = JsonConvert.DeserializeObject<Response>(Content);

                        if (Result.Success)
                        {
                            var _datos = Result.Data.ToString();
                            CatLocalidades = JsonConvert.DeserializeObject<List<LocalidadDto>>(_datos);
                            await InvokeAsync(StateHasChanged);
                        }
                        else
                        {
                            NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = $"Error: ", Detail = Result.Message });
                        }
                    }
                    else
                    {
                        if (Response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                            NavManager.NavigateTo("/Login");
                        }
                        else
                        {
                            NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = Response.StatusCode.ToString(), Detail = Response.ReasonPhrase });
                        }
                    }
                }
                catch (Exception x)
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = $"Error: {x.Source}", Detail = x.Message });
                }
            }
            else
            {
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Warning, Summary = "", Detail = "Seleccione Cliente" });
                selectedEstado = null;
                selectedLocalidad = null;
                await InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// Checks the cascade from the top down, so the first missing level is the one reported.
        /// </summary>
        public async Task checkInfoGeograficaPos()
        {
            try
            {
                if (selectedRegion == null)
                    throw new CustomException($"Seleccione una Región", $"Campo Region.");

                if (selectedEstado == null)
                    throw new CustomException($"Seleccione un Estado", $"Campo Estado.");

                if (selectedLocalidad == null)
                    throw new CustomException($"Seleccione una Localidad", "Campo Localidad");

                isValidForm[2] = true;
                await InvokeAsync(StateHasChanged);
            }
            catch (CustomException x)
            {
                // Leaves only the geographic section flag set and clears slot 3.
                isValidForm[2] = false;
                isValidForm[3] = false;
                accInfoGen = false;
                accInfoEcon = false;
                accInfoGeo = true;
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = $"Error: {x.CustomSource}", Detail = x.Message });
            }
        }

        /// <summary>
        /// This handles two clicks. The first click validates all three sections and fills
        /// newPosicionInForm, then sets isValidForm[3] and changes the button to "Guardar
        /// Posiciones". The second click validates and fills the entry again from the fields as
        /// they are now, then commits it to the shared list and closes the side dialog. Any
        /// section failure clears isValidForm[3], so a user who fixes a field has to confirm again.
        /// </summary>
        public async Task checkFormPos()
        {
            try
            {
                // Each section is rechecked only while its flag is false. The second click clears
                // the flags below, so fields edited after the first click are checked again.
                if (!isValidForm[2])
                {
                    // Geography is checked first, then pay, then general data; each failing
                    // section posts its own notification within the same click.
                    await checkInfoGeograficaPos();
                }

                if (!isValidForm[1])
                {
                    await checkInfoEconomicaPos();
                }

                if (!isValidForm[0])
                {
                    await checkInfoGeneralPos();
                }

                // All three are true only when every section has passed in this click or an
                // earlier one.
                if (isValidForm[2] && isValidForm[1] && isValidForm[0])
                {
                    // Slot 3 already true means this is the confirming click.
                    if (isValidForm[3])
                    {
                        // Clearing the flags and the entry makes the recursive call below run
                        // every check again and rebuild from the current fields; because slot 3 is
                        // now false, that call takes the building branch and not this one.
                        isValidForm = new bool[4];
                        newPosicionInForm = new ActivacionDetalleDto();
                        await checkFormPos();
                        // Slot 3 stays false when a check or the consecutive lookup failed; the
                        // notification has been shown and the dialog stays open.
                        if (!isValidForm[3])
                            return;

                        // New and copied entries are appended to the caller's list.
                        if (!isEdit || isCopy)
                        {
                            dataDetalle2addInForm.Add(newPosicionInForm);
                        }
                        else if (isEdit && !isCopy)
                        {
                            // An edited entry is swapped out for the rebuilt one, which ends up at
                            // the end of the list; Contains and Remove rely on the DTO's equality.
                            if (dataDetalle2addInForm.Contains(_positionInForm))
                            {
                                dataDetalle2addInForm.Remove(_positionInForm);
                                dataDetalle2addInForm.Add(newPosicionInForm);
                            }
                        }
                        // Closes the side dialog; the caller sees the result through the list it
                        // passed in.
                        subService.CloseSide();
                    }
                    else
                    {
                        //Sección para la creación del objeto de la posición
                        newPosicionInForm.IdCatRegion = selectedRegion.IdCatRegion;
                        newPosicionInForm.nombreRegion = selectedRegion.Nombre;
                        newPosicionInForm.IdCatEstado = selectedEstado.IdCatEstado;
                        newPosicionInForm.nombreEstado = selectedEstado.Nombre;
                        newPosicionInForm.IdCatLocalidad = selectedLocalidad.IdCatLocalidad;
                        newPosicionInForm.nombreLocalidad = selectedLocalidad.Nombre;

                        newPosicionInForm.SueldoDiarioBase = sueldoBase;
                        newPosicionInForm.incentivoFijoDiario = incentivoFijoDiario;
                        newPosicionInForm.Ayudas = ayudas;
                        // Benefit amounts are copied only while their switch is on; otherwise the
                        // entry keeps the DTO's defaults for them.
                        if (ayudas == true)
                        {
                            newPosicionInForm.AyudaDespensa = ayudaDespensa;
                            newPosicionInForm.AyudaTransporteGasolina = ayudaTransporteGasolina;
                            newPosicionInForm.AyudaTelefonia = ayudaTelefonia;
                        }
                        newPosicionInForm.Premios = premios;
                        if (premios == true)
                        {
                            newPosicionInForm.PremioAsistencia = premioAsistencia;
                            newPosicionInForm.PremioPuntualidad = premioPuntualidad;
                        }
                        newPosicionInForm.ApoyoAdicional = ayudaAdicional;
                        if (ayudaAdicional == true)
                        {
                            newPosicionInForm.ApoyoAdicionalCant = ayudaUnicoPago;
                        }
                        newPosicionInForm.PrimaDominical = primaDominical;

                        // cantPosiciones has a value here because checkInfoGeneralPos passed.
                        newPosicionInForm.CantidadVacantes = cantPosiciones.Value;
                        newPosicionInForm.raiz_GCLAVE = raizGClave;
                        // An edited entry that keeps its root and needs no more positions keeps its
                        // own block; any other entry gets a new block after the last one of its root.
                        if (isEdit && raizGClave == _positionInForm.raiz_GCLAVE && cantPosiciones <= _positionInForm.CantidadVacantes)
                            consecInicial = _positionInForm.ConsecutivoInicial.Value;
                        else if (!await obtenerConsecInicialGLAVE(raizGClave))
                            return;
                        newPosicionInForm.ConsecutivoInicial = consecInicial;
                        // The block is inclusive: starting at 11 with 5 positions gives 11 to 15.
                        consecFinal = consecInicial + (cantPosiciones.Value - 1);
                        newPosicionInForm.ConsecutivoFinal = consecFinal;

                        newPosicionInForm.IdCatPuesto = selectedCategoria.IdCatPuesto;
                        newPosicionInForm.Categoria = selectedCategoria.Categoria;
                        newPosicionInForm.PosicionDescripcion = posicion;
                        newPosicionInForm.FuncionEspecificaDesc = funcionEspecifica;

                        newPosicionInForm.isDiasFijo = isFixedDays;
                        if (isFixedDays == true)
                        {
                            // Days are sorted and joined with a trailing comma, so {5, 1, 3} is
                            // stored as "1,3,5,", the form that setForm4Edit and setForm4Copy
                            // parse.
                            var selectedDias = from number in selectedDiasLaborables
                                               orderby number
                                               select number;
                            newPosicionInForm.IdsWeekDays = string.Join(",", selectedDias);
                            if (!newPosicionInForm.IdsWeekDays.EndsWith(","))
                            {
                                newPosicionInForm.IdsWeekDays += ",";
                            }
                            // These come from checkTotalDays, which has to have run since the days
                            // were chosen; an unset count makes Value throw.
                            newPosicionInForm.TotalDiasLaborables = totalDiasLaborables.Value;
                            newPosicionInForm.TotalDiasNoLaborables = totalDiasDescanso.Value;
                            // weekDays is filled by this server call; if the call fails without an
                            // exception, weekDays keeps whatever it held before.
                            await obtenerDias(newPosicionInForm.IdsWeekDays);
                            newPosicionInForm.WeekDays = weekDays;
                        }

                        newPosicionInForm.IsHorarioFijo = isFixedHours;
                        if (isFixedHours == true)
                        {
                            // Stored in the current culture's format; setForm4Edit parses it back
                            // the same way.
                            newPosicionInForm.HorarioEntrada = horarioEntrada.ToString();
                            newPosicionInForm.HorarioSalida = horarioSalida.ToString();
                        }

                        newPosicionInForm.ObservacionesDetalle = inputObservacionesDetalle;

                        // The button now asks for the confirming click; slot 3 marks the built
                        // entry, and all three section flags are cleared.
                        bttnIcon = "save";
                        bttnStyle = "width:10rem;";
                        bttnText = "Guardar Posiciones";
                        isValidForm[3] = true;
                        accInfoGen = false;
                        accInfoEcon = false;
                        accInfoGeo = false;
                        await InvokeAsync(StateHasChanged);
                    }
                }
            }
            catch (CustomException x)
            {
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = $"Error: {x.CustomSource}", Detail = x.Message });
            }
        }

        /// <summary>
        /// Returns false, after a notification, when the consecutive could not be obtained, so
        /// no entry is built with the value consecInicial held before.
        /// </summary>
        public async Task<bool> obtenerConsecInicialGLAVE(string _GCLAVE)
        {
            // With an empty pending list the server consecutive is always used.
            if (dataDetalle2addInForm.Count() > 0)
            {
                // Pending entries with the same root, highest final consecutive first; the next
                // block starts right after that one. With blocks of "ABC" ending at 10 and 25,
                // consecInicial becomes 26. During an edit the entry itself is still in the list,
                // so growing a block of 1 to 5 into 8 positions gives 6 to 13 when no other block
                // of that root ends later.
                var _existeRaiz = dataDetalle2addInForm.OrderByDescending(o => o.ConsecutivoFinal).Where(o => o.raiz_GCLAVE == _GCLAVE).ToList();
                if (_existeRaiz != null && _existeRaiz.Count > 0)
                {
                    consecInicial = _existeRaiz[0].ConsecutivoFinal.Value + 1;
                    return true;
                }
                else
                {
                    try
                    {
                        Response Result = null;
                        // No pending entry shares the root, so the server supplies the next
                        // consecutive for it.
                        HttpResponseMessage Response = await _ServiceActivaciones.getConsecutivoGClave(Usr.Token, _GCLAVE);
                        if (Response.IsSuccessStatusCode)
                        {
                            var Content = await Response.Content.ReadAsStringAsync();
                            Result = JsonConvert.DeserializeObject<Response>(Content);

                            if (Result.Success)
                            {
                                // Data is converted directly to the starting number of the block.
                                consecInicial = Convert.ToInt32(Result.Data);
                                return true;
                            }
                            NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = $"Error: ", Detail = Result.Message });
                        }
                        else if (Response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                            NavManager.NavigateTo("/Login");
                        }
                        else
                        {
                            NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = Response.StatusCode.ToString(), Detail = Response.ReasonPhrase });
                        }
                    }
                    catch (Exception x)
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = $"Error: {x.Source}", Detail = x.Message });
                    }
                }
            }
            else
            {
                try
                {
                    Response Result = null;
                    // Same request as above, made when the pending list is empty.
                    HttpResponseMessage Response = await _ServiceActivaciones.getConsecutivoGClave(Usr.Token, _GCLAVE);
                    if (Response.IsSuccessStatusCode)
                    {
                        var Content = await Response.Content.ReadAsStringAsync();
                        Result = JsonConvert.DeserializeObject<Response>(Content);

                        if (Result.Success)
                        {
                            consecInicial = Convert.ToInt32(Result.Data);
                            return true;
                        }
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = $"Error: ", Detail = Result.Message });
                    }
                    else if (Response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                        NavManager.NavigateTo("/Login");
                    }
                    else
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = Response.StatusCode.ToString(), Detail = Response.ReasonPhrase });
                    }
                }
                catch (Exception x)
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = $"Error: {x.Source}", Detail = x.Message });
                }
            }
            // Every failure path falls through to here.
            return false;
        }

        /// <summary>
        /// Asks the server for the text of the given day ids and stores it in weekDays, which
        /// checkFormPos copies into WeekDays. Only exceptions notify; an unsuccessful response or
        /// envelope leaves weekDays unchanged.
        /// </summary>
        public async Task obtenerDias(string _idsDays)
        {
            try
            {
                Response Result = null;
                HttpResponseMessage Response = await _ServiceActivaciones.getWeekDays(Usr.Token, _idsDays);
                if (Response.IsSuccessStatusCode)
                {
                    var Content = await Response.Content.ReadAsStringAsync();
                    Result = JsonConvert.DeserializeObject<Response>(Content);

                    if (Result.Success)
                    {
                        weekDays = Result.Data.ToString();
                    }
                }
            }
            catch (Exception x)
            {
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = $"Error: {x.Source}", Detail = x.Message });
            }
        }

        /// <summary>
        /// Section flags set by the loaders and check methods and cleared by checkFormPos after a
        /// build; a failing check sets its own flag again.
        /// </summary>
        bool accInfoGen = false, accInfoEcon = false, accInfoGeo = false;
        /// <summary>
        /// Both stay false for a new entry; at most one is set, by setForm4Edit or setForm4Copy.
        /// </summary>
        bool isEdit = false, isCopy = false;
        /// <summary>
        /// A new form starts with fixed days and fixed hours on, so both stay required until
        /// switched off.
        /// </summary>
        bool isFixedDays = true;
        bool isFixedHours = true;
        /// <summary>
        /// Nullable so that an empty input can be told apart from a number; the general check
        /// rejects both null and 0.
        /// </summary>
        int? cantPosiciones;

        string raizGClave;
        /// <summary>
        /// checkFormPos sets consecInicial and consecFinal again before each build.
        /// </summary>
        int consecInicial;
        int consecFinal;

        string bttnText = string.Empty, bttnIcon = string.Empty, bttnStyle = string.Empty;
        CultureInfo mxCulture = new CultureInfo("es-MX");

        //Información General
        private List<CatPuestoDto> CatCategorias;

        RadzenDropDown<CatPuestoDto> categoriasDrpDwn;
        /// <summary>
        /// True only after validateCategoria found the given category in CatCategorias.
        /// </summary>
        bool validCategoria = false;

        CatPuestoDto selectedCategoria;
        string posicion;
        string funcionEspecifica;
        /// <summary>
        /// Day ids chosen for fixed days; checkTotalDays counts them.
        /// </summary>
        IEnumerable<int> selectedDiasLaborables;
        int? totalDiasLaborables, totalDiasDescanso;
        /// <summary>
        /// Day text returned by obtenerDias.
        /// </summary>
        string weekDays;
        DateTime? horarioEntrada, horarioSalida;

        /// <summary>
        /// Looks the given category up by IdCatPuesto in the current catalogue. When it is found,
        /// that catalogue instance is kept, and the description, function and every pay and benefit
        /// field are overwritten with its defaults, so anything typed there before is lost. When it
        /// is not found, the fields stay as they were and only validCategoria is cleared.
        /// </summary>
        private async System.Threading.Tasks.Task validateCategoria(object _categoriaSelected)
        {
            CatPuestoDto _catSelected = (CatPuestoDto)_categoriaSelected;
            CatPuestoDto searchedCategoria = CatCategorias?.FirstOrDefault(c => c.IdCatPuesto == _catSelected.IdCatPuesto);
            if (searchedCategoria != null)
            {
                selectedCategoria = searchedCategoria;

                posicion = searchedCategoria.Puesto;
                funcionEspecifica = searchedCategoria.FuncionesPublicas;
                sueldoBase = searchedCategoria.SueldoDiario;
                incentivoFijoDiario = searchedCategoria.incentivoFijoDiario;
                ayudas = Convert.ToBoolean(searchedCategoria.Ayudas);
                ayudaDespensa = searchedCategoria.AyudaDespensa;
                ayudaTransporteGasolina = searchedCategoria.AyudaTransporteGasolina;
                ayudaTelefonia = searchedCategoria.AyudaTelefonia;
                premios = Convert.ToBoolean(searchedCategoria.Premios);
                premioAsistencia = searchedCategoria.PremioAsistencia;
                premioPuntualidad = searchedCategoria.PremioPuntualidad;
                ayudaAdicional = Convert.ToBoolean(searchedCategoria.ApoyoAdicional);
                ayudaUnicoPago = searchedCategoria.ApoyoAdicionalCant;
                primaDominical = Convert.ToBoolean(searchedCategoria.PrimaDominical);

                validCategoria = true;
                await InvokeAsync(StateHasChanged);
            }
            else
                validCategoria = false;
        }

        /// <summary>
        /// Loads CatCategorias for the given account with the loader pattern of getRegiones; on
        /// failure the previous catalogue stays.
        /// </summary>
        public async Task getPuesto(CuentaProductoDto _cuentaProducto)
        {
            try
            {
                Response Result = null;
                HttpResponseMessage Response = await _ServiceCatPuestos.getPuestosService(Usr.Token, _cuentaProducto);
                if (Response.IsSuccessStatusCode)
                {
                    var Content = await Response.Content.ReadAsStringAsync();
                    Result = JsonConvert.DeserializeObject<Response>(Content);

                    if (Result.Success)
                    {
                        var _datos = Result.Data.ToString();
                        CatCategorias = JsonConvert.DeserializeObject<List<CatPuestoDto>>(_datos);
                        await InvokeAsync(StateHasChanged);
                    }
                    else
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = $"Error: ", Detail = Result.Message });
                    }
                }
                else
                {
                    if (Response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                        NavManager.NavigateTo("/Login");
                    }
                    else
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = Response.StatusCode.ToString(), Detail = Response.ReasonPhrase });
                    }
                }
            }
            catch (Exception x)
            {
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = $"Error: {x.Source}", Detail = x.Message });
            }
        }

        //Información Económica
        decimal? sueldoBase, incentivoFijoDiario, ayudaDespensa, ayudaTransporteGasolina, ayudaTelefonia, premioAsistencia, premioPuntualidad, ayudaUnicoPago;
        /// <summary>
        /// Switches that decide whether the matching amounts are kept; validateCategoria sets them
        /// from the category.
        /// </summary>
        bool ayudas, premios, ayudaAdicional, primaDominical;

        //Informaición Geografica
        private List<RegionDto> CatRegiones;
        private RadzenDropDown<RegionDto> regionesDrpDwn;
        /// <summary>
        /// Filled by getEstados for the selected region; CatLocalidades is filled by getLocalidades
        /// for the selected state.
        /// </summary>
        private List<EstadoDto> CatEstados;
        private RadzenDropDown<EstadoDto> estadosDrpDwn;
        private List<LocalidadDto> CatLocalidades;
        private RadzenDropDown<LocalidadDto> localidadesDrpDwn;

        /// <summary>
        /// The cascade selections; checkInfoGeograficaPos requires all three, and checkFormPos
        /// copies their ids and names.
        /// </summary>
        RegionDto selectedRegion;
        EstadoDto selectedEstado;
        LocalidadDto selectedLocalidad;

        //Observaciones
        string? inputObservacionesDetalle;
    }
}
