/*
 * Flattens one approval row together with everything an approver reviews: requester, client
 * hierarchy, company, account, contract and payroll types, place, category and pay, so a list
 * needs no further lookups.
 */
namespace ControlRH.Shared.Dto.Autorizaciones;

/// <summary>
/// A position waiting for approval: its approval, joined with the position, its activation and the position line.
/// </summary>
public class DatosActivacionAdminDto
{
    public int IdAutorizacion { get; set; }
    /// <summary>
    /// Same id that AutorizaAdminDto names IdPuestoActivacion, spelled here with a lower-case
    /// start.
    /// </summary>
    public int idPuestoactivacion { get; set; }
    public int IdCatAutorizaNomina { get; set; }
    public int IdCatAutorizaDG { get; set; }
    public DateTime? FechaNomina { get; set; }
    /// <summary>
    /// Null while the payroll stage is undecided.
    /// </summary>
    public bool? AutorizaNomina { get; set; }
    public string ObservacionNomina { get; set; }
    public string ObservacionDG { get; set; }
    public int IdActivacion { get; set; }
    public string FuncionEspecificaDesc { get; set; }
    public string Observaciones { get; set; }
    public int NumeroEmpleadoCreo { get; set; }
    public string NombreEmpleadoCreo { get; set; }
    public DateTime FechaCreacion { get; set; }
    public string ClienteNombre { get; set; }
    public string DivisionNombre { get; set; }
    public string UnidadNegocioNombre { get; set; }
    /// <summary>
    /// A nullable decimal here, while ActivacionDto.Uen is an int.
    /// </summary>
    public decimal? UEN { get; set; }
    public string EmpresaNombre { get; set; }
    /// <summary>
    /// The position's full key, made of root, hyphen and number.
    /// </summary>
    public string PuestoGclave { get; set; }
    public string Puesto { get; set; }
    public string Categoria { get; set; }
    public decimal? SueldoDiarioBase { get; set; }
    public string CuentaNombre { get; set; }
    public string TipoContrato { get; set; }
    public string TipoNomina { get; set; }
    public string Region { get; set; }
    public string Estado { get; set; }
    public string Localidad { get; set; }
}
