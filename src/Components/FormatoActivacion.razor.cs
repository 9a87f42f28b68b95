/*
 * Code-behind for a Blazor form, built on Radzen components, for creating or resubmitting an
 * activation request (ActivacionDto). OnInitializedAsync loads every catalog list behind the
 * dropdowns, computes the earliest allowed start date, and then, if SelectedTipoActivacion is
 * non-zero, either builds a blank request or fills the form from the incoming _ActivacionInForm.
 * The fill methods share the catalog lists and selected-value fields, so they only work after the
 * catalogs are loaded. Dependent lists (cuentas generales, divisiones, unidades de negocio,
 * cuentas producto) are fetched inside the fill methods, each just before the lookup that reads
 * it.
 */
using ControlRH.Client.Services;
using ControlRH.Shared;
using ControlRH.Shared.Dto;
using ControlRH.Shared.LoginDtos;
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using Radzen;
using Radzen.Blazor;
namespace ControlRH.Client.Components
{
    public partial class FormatoActivacion
    {
        /// <summary>
        /// Cleared at the start of OnInitializedAsync and set again only after catalogs, the date
        /// limit and any prefill are done, so it marks the form as ready to use.
        /// </summary>
        private bool isready;
        private RadzenSteps StepsV1;
        // declare componentsv2
        private RadzenDropDown<CatClienteGeneralDto> ClientesGeneralesDrpDwn;
        /// <summary>
        /// Each Cat* list holds a catalog for its matching dropdown. The fill methods search these
        /// lists with FirstOrDefault, so an id missing from a list leaves its selected field null.
        /// </summary>
        private List<CatClienteGeneralDto> CatClientesGen;
        private List<ClienteDto> CatClientes;
        private RadzenDropDown<ClienteDto> ClientesDrpDwn;
        private List<DivisionDto> CatDivisiones;
        private RadzenDropDown<DivisionDto> DivisionesDrpDwn;
        private List<UnidadNegocioDto> CatUnidadesNegocios;
        private RadzenDropDown<UnidadNegocioDto> UnidadesNegocioDrpDwn;
        private List<EmpresaPagoDto> CatEmpresas;
        private RadzenDropDown<EmpresaPagoDto> EmpresasDrpDwn;
        private RadzenDropDown<CatCuentaGeneralDto> CuentaGeneralDrpDwn;
        private List<CatCuentaGeneralDto> CatCuentasGenerales;
        private RadzenDropDown<CuentaProductoDto> CuentaProyectoDrpDwn;
        private List<CuentaProductoDto> CatCuentas;
        private List<TipoContratoDto> CatTipoContratos;
        private RadzenDropDown<TipoContratoDto> TipoContratoDrpDwn;
        private List<TipoPosicionDto> CatTipoPosicion;
        private RadzenDropDown<TipoPosicionDto> TipoPosicionDrpDwn;
        private List<TipoNominaDto> CatTipoNomina;
        private RadzenDropDown<TipoNominaDto> TipoNominaDrpDwn;
        private List<TipoFacturacionDto> CatTipoFacturacion;
        private RadzenDropDown<TipoFacturacionDto> TipoFacturacionDrpDwn;
        private List<PeriodoFacturacionDto> CatPeriodoFacturacion;
        private RadzenDropDown<PeriodoFacturacionDto> PeriodoFacturacionDrpDwn;
        /// <summary>
        /// Read by isFestivo. It must be loaded before setFechaInicialLimit runs, or the holiday
        /// check has no list to search.
        /// </summary>
        private List<DiaFestivoDto> CatDiasFestivos;
        private RadzenDropDown<CatAutorizaAdminDto> AutorizadoresNomDrpDwn;
        private List<CatAutorizaAdminDto> CatAutorizadoresNom;
        private RadzenDropDown<CatAutorizaAdminDto> AutorizadoresDGDrpDwn;
        private List<CatAutorizaAdminDto> CatAutorizadoresDG;
        // declare viewVars
        private bool IsPositionDetailed;
        private bool initialItemPosicionForm;
        /// <summary>
        /// Reference type code taken from the incoming request. The value 3 is the only case where
        /// the payroll and DG authorizers are restored.
        /// </summary>
        public int SelectedTipoRef;
        private CatAutorizaAdminDto selectedNomina;
        private CatAutorizaAdminDto selectedDG;
        private int? numRef;
        /// <summary>
        /// Id of the request being resubmitted. It is set only for activation types 2 to 4 and
        /// stays null for a new request.
        /// </summary>
        private int? numSolicitudActivacion;
        private DateTime? fechaElaboracion;
        private CatClienteGeneralDto selectedClientGen;
        private ClienteDto selectedClient;
        private DivisionDto selectedDivision;
        private UnidadNegocioDto selectedUnidadNegocio;
        private decimal? selectedUEN;
        private bool isRange;
        private bool validCuenta;
        private int? poAutorizadoMin;
        private EmpresaPagoDto selectedEmpresa;
        private CatCuentaGeneralDto selectedCuentaGeneral;
        private CuentaProductoDto selectedCuenta;
        private TipoContratoDto selectedTipoContrato;
        private TipoPosicionDto selectedTipoPosicion;
        private TipoNominaDto selectedTipoNomina;
        private TipoFacturacionDto selectedTipoFacturacion;
        private PeriodoFacturacionDto selectedPeriodoFacturacion;
        private DateTime? fechaInicioProyecto;
        private DateTime? fechaFinalProyecto;
        /// <summary>
        /// Earliest allowed project start date: creation date plus five days, moved forward past
        /// weekends and holidays by setFechaInicialLimit.
        /// </summary>
        private DateTime fechaLimiteInicial;
        private string inputObservaciones;
        private RadzenDataGrid<ActivacionDetalleDto> GridDetalleForm;
        private bool gridDetalleLoading;

        [Inject]
        private DialogService Service { get; set; }
        [Inject]
        private NotificationService NotificationService { get; set; }
        [Inject]
        private NavigationManager NavManager { get; set; }
        [Inject]
        private TooltipService _TooltipService { get; set; }
        [Inject]
        private IServiceActivaciones _ServiceActivaciones { get; set; }
        [Inject]
        private IServiceUnidadNegocio _ServiceUnidadNegocio { get; set; }
        [Inject]
        private IServiceEmpresaPago _ServiceEmpresaPago { get; set; }
        [Inject]
        private IServiceDivision _ServiceDivision { get; set; }
        [Inject]
        private IServiceCliente _ServiceCliente { get; set; }
        [Inject]
        private IServiceCatTipoPosicion _ServiceTipoPosicion { get; set; }
        [Inject]
        private IServiceCatTipoNomina _ServiceTipoNomina { get; set; }
        [Inject]
        private IServiceCatTipoFacturacion _ServiceTipoFacturacion { get; set; }
        [Inject]
        private IServiceTipoContrato _ServiceTipoContrato { get; set; }
        [Inject]
        private IServiceClientesGenerales _ServiceClientesGenerales { get; set; }
        [Inject]
        private IServiceCuentasGenerales _ServiceCuentasGenerales { get; set; }
        [Inject]
        private IServiceCuentaProducto _ServiceCuentaProducto { get; set; }
        [Inject]
        private IServicePeriodoFacturacion _ServicePeriodoFacturacion { get; set; }
        [Inject]
        private DialogService _DialogService { get; set; }
        [Inject]
        private IServiceCatAutorizaAdmin _ServiceAutorizaAdmin { get; set; }

        [Parameter]
        public UsuarioPODto Usr { get; set; }
        [Parameter]
        public ActivacionDto _ActivacionInForm { get; set; }
        [Parameter]
        public int SelectedTipoActivacion { get; set; }

        //  Asynsc Tasks Area
        protected override async Task OnInitializedAsync()
        {
            // Catalogs load one after another, each awaited. getDiasFestivos finishes before the
            // start-date limit is computed, and all lists are loaded before setTipoActivacion,
            // whose fill methods search them.
            isready = false;
            // load for DropDowns
            await getClientesGenerales();
            await getClientes();
            await getTipoContratos();
            await getTipoPosicion();
            await getTipoNomina();
            await getTipoFacturacion();
            await getPeriodoFacturacion();
            await getEmpresas();
            await getDiasFestivos();
            // The limit call below starts from now plus five days. Because DateTime.Now keeps its
            // time of day, fechaLimiteInicial keeps that time too.
            await getAutorizadores();
            // end DropDowns
            fechaElaboracion = DateTime.Now;
            // Set Initial Date With Week Limits
            await setFechaInicialLimit(fechaElaboracion.Value.AddDays(5));
            // load data for resending activacion
            if (SelectedTipoActivacion != 0)
            {
                // With SelectedTipoActivacion at 0 nothing is prefilled, and _ActivacionInForm
                // stays as the parent passed it.
                await setTipoActivacion();
            }
            isready = true;
            // InvokeAsync runs StateHasChanged on the component's dispatcher, so the render is
            // queued correctly after the awaited work.
            await InvokeAsync(() => StateHasChanged());
        }
        /// <summary>
        /// Sets the request type from SelectedTipoActivacion (1 new, 2 modify, 3 additional
        /// positions, 4 re-activation) and resets the status to 1, Solicitado. Case 1 replaces
        /// _ActivacionInForm with a new object. Cases 2 to 4 change the object passed in place, so
        /// the parent's instance sees the changes. Any other value leaves the form untouched.
        /// </summary>
        private async Task setTipoActivacion()
        {
            switch (SelectedTipoActivacion)
            {
                case 1:
                    // new activacion
                    _ActivacionInForm = new ActivacionDto();
                    // The detail list is created here so later code that reads or adds positions
                    // on a new request does not meet a null list.
                    _ActivacionInForm.detallePosiciones = new List<ActivacionDetalleDto>();
                    _ActivacionInForm.IdCatTipoActivacion = 1; // new activacion    
                    _ActivacionInForm.IdCatEstatusActivacion = 1; // Solicitado
                    break;
                case 2:
                    // modify previus
                    _ActivacionInForm.IdCatTipoActivacion = 2;
                    // IdActivacionOldRef is copied from IdActivacion before anything else changes,
                    // which keeps the new submission linked to the request it came from. Cases 3
                    // and 4 repeat this step.
                    _ActivacionInForm.IdActivacionOldRef = _ActivacionInForm.IdActivacion;
                    numSolicitudActivacion = _ActivacionInForm.IdActivacion;
                    _ActivacionInForm.IdCatEstatusActivacion = 1; // Solicitado
                    // Unlike cases 3 and 4, this fill restores every header field plus the
                    // position details.
                    await setForm2Edit(_ActivacionInForm);
                    await InvokeAsync(() => StateHasChanged());
                    break;
                case 3:
                    // Additional position for project
                    _ActivacionInForm.IdCatTipoActivacion = 3;
                    _ActivacionInForm.IdActivacionOldRef = _ActivacionInForm.IdActivacion;
                    numSolicitudActivacion = _ActivacionInForm.IdActivacion;
                    _ActivacionInForm.IdCatEstatusActivacion = 1; // Solicitado
                    await setForm2AddAditional(_ActivacionInForm);
                    await InvokeAsync(() => StateHasChanged());
                    break;
                case 4:
                    // re activacion position
                    _ActivacionInForm.IdCatTipoActivacion = 4;
                    _ActivacionInForm.IdActivacionOldRef = _ActivacionInForm.IdActivacion;
                    numSolicitudActivacion = _ActivacionInForm.IdActivacion;
                    _ActivacionInForm.IdCatEstatusActivacion = 1; // Solicitado
                    await setForm2Renew(_ActivacionInForm);
                    await InvokeAsync(() => StateHasChanged());
                    break;
            }
        }
        /// <summary>
        /// Moves a date forward until it is a weekday that is not a holiday, then stores it in
        /// fechaLimiteInicial. Each move calls the method again, so the new day is checked once
        /// more. Example: created on a Monday, plus 5 is Saturday, plus 2 is Monday. If that Monday
        /// is a holiday, plus 1 gives Tuesday, which is stored if it passes.
        /// </summary>
        private async Task setFechaInicialLimit(DateTime fecha)
        {
            // validate date from schedule
            if (fecha.DayOfWeek == DayOfWeek.Saturday)
            {
                // Saturday jumps straight to Monday. The weekend checks come before the holiday
                // check, so a holiday on a weekend has no effect.
                fecha = fecha.AddDays(2);
                await setFechaInicialLimit(fecha);
            }
            else if (fecha.DayOfWeek == DayOfWeek.Sunday)
            {
                fecha = fecha.AddDays(1);
                await setFechaInicialLimit(fecha);
            }
            else if (isFestivo(fecha))
            {
                // A holiday on a weekday moves one day ahead. The recursive call then catches a
                // following weekend or a run of holidays.
                fecha = fecha.AddDays(1);
                await setFechaInicialLimit(fecha);
            }
            else
            {
                // Only reached when the date passes all three checks. This is the single place the
                // limit is assigned.
                fechaLimiteInicial = fecha;
            }
        }
        /// <summary>
        /// True when any entry in CatDiasFestivos has FechaFestivo equal to the date part of fecha.
        /// The time of day is dropped only on the fecha side, through .Date.
        /// </summary>
        private bool isFestivo(DateTime fecha)
        {
            if (CatDiasFestivos.FirstOrDefault(d => d.FechaFestivo == fecha.Date) == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Copies every header field of an existing request into the selected-value fields so it
        /// can be edited. The cascade runs in a fixed order: client general, then its cuentas
        /// generales; client, then divisiones; division, then unidades de negocio; cuenta general,
        /// then cuentas producto. Each dependent await comes before the lookup that reads its list,
        /// so the lookups below depend on this order.
        /// </summary>
        private async Task setForm2Edit(ActivacionDto _activacion)
        {
            // set selected tipo ref render before numref
            SelectedTipoRef = (int)_activacion.IdTipoReferencia;
            numRef = _activacion.numRef;

            // The authorizer selections are restored only for reference type 3. For other types
            // they keep whatever value they already had.
            if (SelectedTipoRef == 3)
            {
                selectedNomina = CatAutorizadoresNom.FirstOrDefault(o => o.IdCatAutorizaAdmin == _activacion.IdCatAutorizaAdminNom);
                selectedDG = CatAutorizadoresDG.FirstOrDefault(o => o.IdCatAutorizaAdmin == _activacion.IdCatAutorizaAdminDG);
            }
            // set num solicitud activacion
            numSolicitudActivacion = _activacion.IdActivacion;
            // set client gen
            var cliGen = CatClientesGen.FirstOrDefault(o => o.IdCatClienteGeneral == _activacion.IdCatClienteGeneral);
            selectedClientGen = cliGen;
            // Awaited here because the cuenta general lookup further down searches
            // CatCuentasGenerales.
            await getCuentasGenerales(selectedClientGen);
            // set cliente
            var cli = CatClientes.FirstOrDefault(o => o.IdCliente == _activacion.IdCliente);
            selectedClient = cli;
            // Must finish before the division lookup on the next line, which searches
            // CatDivisiones.
            await getDivisiones(selectedClient);
            // set division
            var div = CatDivisiones.FirstOrDefault(o => o.IdDivision == _activacion.IdDivision);
            selectedDivision = div;
            // load UEN for editing Activacion 
            await getUnidadesNegocio(selectedDivision);
            // set UEN from Divisiones
            var uen = CatUnidadesNegocios.FirstOrDefault(o => o.IdUnidadNegocio == _activacion.IdUnidadNegocio);
            selectedUnidadNegocio = uen;
            // setUEN receives the matched unidad de negocio, which may be null if the id was not
            // found in CatUnidadesNegocios.
            setUEN(selectedUnidadNegocio);
            // set PO autorizado
            isRange = false;
            // The form renders with isRange false before poAutorizadoMin is assigned, so the
            // single-value PO mode is active before the minimum is set.
            await InvokeAsync(() => StateHasChanged());
            poAutorizadoMin = _activacion.PoautorizadoMin;
            // set empresa
            var emp = CatEmpresas.FirstOrDefault(o => o.IdEmpresaPago == _activacion.IdEmpresaPag);
            selectedEmpresa = emp;
            // set cuenta general
            var cueGen = CatCuentasGenerales.FirstOrDefault(o => o.IdCatCuentaGeneral == _activacion.IdCatCuentaGeneral);
            selectedCuentaGeneral = cueGen;
            // Awaited before the lookup in CatCuentas that follows.
            await getCuentasProducto(selectedCuentaGeneral);
            // set cuenta
            var cue = CatCuentas.FirstOrDefault(o => o.IdCatCuentaProducto == _activacion.IdCatCuentaProducto);
            selectedCuenta = cue;
            // set tipo contrato
            var tco = CatTipoContratos.FirstOrDefault(o => o.IdCatTipoContrato == _activacion.IdCatTipoContrato);
            selectedTipoContrato = tco;
            // set tipo posicion
            var tpos = CatTipoPosicion.FirstOrDefault(o => o.IdCatTipoPosicion == _activacion.IdCatTipoPosicion);
            selectedTipoPosicion = tpos;
            // set tipo nomina
            var tno = CatTipoNomina.FirstOrDefault(o => o.IdCatTipoNomina == _activacion.IdCatTipoNomina);
            selectedTipoNomina = tno;
            // set tipo facturacion
            var tfa = CatTipoFacturacion.FirstOrDefault(o => o.IdCatTipoFacturacion == _activacion.IdCatTipoFacturacion);
            selectedTipoFacturacion = tfa;
            // set periodo facturacion
            var pfa = CatPeriodoFacturacion.FirstOrDefault(o => o.IdCatPeriodoFacturacion == _activacion.IdCatPeriodoFacturacion);
            selectedPeriodoFacturacion = pfa;
            // set fecha inicio de activacion
            fechaInicioProyecto = _activacion.FechaInicio;
            fechaFinalProyecto = _activacion.FechaFin;
            inputObservaciones = _activacion.Observaciones;
            // set numero de posiciones
            int fixCount = 0;
            // Adds CantidadVacantes across all detail rows to get the total position count.
            // Example: rows with 2 and 3 vacancies give 5. With an empty list the total is 0.
            foreach (var detal in _activacion.detallePosiciones)
            {
                fixCount = fixCount + detal.CantidadVacantes;
            }
            posicionesEspecificadas = fixCount;
            // Runs after posicionesEspecificadas holds the summed total. The detail list is then
            // shared by reference, so changes to dataDetalle2add also change
            // _activacion.detallePosiciones.
            checkTotalPosititions();
            // set Detalle de posiciones
            dataDetalle2add = _activacion.detallePosiciones;
            // End to edit datas
            await InvokeAsync(() => StateHasChanged());
        }
        /// <summary>
        /// Same restore sequence as setForm2Edit, but it stops after the cuenta producto. PO,
        /// contract, position, payroll and billing types, dates, notes and the position details are
        /// not set here.
        /// </summary>
        private async Task setForm2AddAditional(ActivacionDto _activacion)
        {
            // set selected tipo ref render before numref
            SelectedTipoRef = (int)_activacion.IdTipoReferencia;
            numRef = _activacion.numRef;

            // As in the edit path, the authorizers are restored only when SelectedTipoRef is 3.
            if (SelectedTipoRef == 3)
            {
                selectedNomina = CatAutorizadoresNom.FirstOrDefault(o => o.IdCatAutorizaAdmin == _activacion.IdCatAutorizaAdminNom);
                selectedDG = CatAutorizadoresDG.FirstOrDefault(o => o.IdCatAutorizaAdmin == _activacion.IdCatAutorizaAdminDG);
            }
            // set num solicitud activacion
            numSolicitudActivacion = _activacion.IdActivacion;
            // set client gen
            var cliGen = CatClientesGen.FirstOrDefault(o => o.IdCatClienteGeneral == _activacion.IdCatClienteGeneral);
            selectedClientGen = cliGen;
            await getCuentasGenerales(selectedClientGen);
            // set cliente
            var cli = CatClientes.FirstOrDefault(o => o.IdCliente == _activacion.IdCliente);
            selectedClient = cli;
            await getDivisiones(selectedClient);
            // set division
            var div = CatDivisiones.FirstOrDefault(o => o.IdDivision == _activacion.IdDivision);
            selectedDivision = div;
            // load UEN for editing Activacion 
            await getUnidadesNegocio(selectedDivision);
            // set UEN from Divisiones
            var uen = CatUnidadesNegocios.FirstOrDefault(o => o.IdUnidadNegocio == _activacion.IdUnidadNegocio);
            selectedUnidadNegocio = uen;
            setUEN(selectedUnidadNegocio);
            // set empresa
            var emp = CatEmpresas.FirstOrDefault(o => o.IdEmpresaPago == _activacion.IdEmpresaPag);
            selectedEmpresa = emp;
            // set cuenta general
            var cueGen = CatCuentasGenerales.FirstOrDefault(o => o.IdCatCuentaGeneral == _activacion.IdCatCuentaGeneral);
            selectedCuentaGeneral = cueGen;
            // Awaited so that CatCuentas is searched only after this call has finished, for the
            // same reason as in setForm2Edit.
            await getCuentasProducto(selectedCuentaGeneral);
            // set cuenta
            var cue = CatCuentas.FirstOrDefault(o => o.IdCatCuentaProducto == _activacion.IdCatCuentaProducto);
            selectedCuenta = cue;
            // End to edit datas
            await InvokeAsync(() => StateHasChanged());
        }
    }
}
