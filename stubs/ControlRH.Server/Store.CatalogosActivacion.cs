// Stand-in for the missing API server: the catalogues of the activation request form
// (clients down to business units, paying companies, contract/position/payroll/billing types,
// holidays, and regions down to localities).
using ControlRH.Shared.Dto;

namespace ControlRH.Server;

public partial class Store
{
    public List<ClienteDto> Clientes { get; set; } = new();
    public List<Division> Divisiones { get; set; } = new();
    public List<UnidadNegocio> UnidadesNegocio { get; set; } = new();
    public List<EmpresaPagoDto> EmpresasPago { get; set; } = new();
    public List<TipoContratoDto> TiposContrato { get; set; } = new();
    public List<TipoPosicionDto> TiposPosicion { get; set; } = new();
    public List<TipoNominaDto> TiposNomina { get; set; } = new();
    public List<TipoFacturacionDto> TiposFacturacion { get; set; } = new();
    public List<PeriodoFacturacionDto> PeriodosFacturacion { get; set; } = new();
    public List<DiaFestivoDto> DiasFestivos { get; set; } = new();
    public List<RegionDto> Regiones { get; set; } = new();
    public List<Estado> Estados { get; set; } = new();
    public List<Localidad> Localidades { get; set; } = new();
}

public class Division : DivisionDto
{
    public int IdCliente { get; set; }
}

public class UnidadNegocio : UnidadNegocioDto
{
    public int IdDivision { get; set; }
}

public class Estado : EstadoDto
{
    public int IdCatRegion { get; set; }
}

public class Localidad : LocalidadDto
{
    public int IdCatEstado { get; set; }
}
