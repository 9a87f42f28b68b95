/*
 * Carries an activation request between the form, the dashboard grid and the API.
 * detallePosiciones starts as an empty list, not null, and the endpoints overwrite IdActivacion
 * and IdCatEstatusActivacion on create and edit.
 */
namespace ControlRH.Shared.Dto;

/// <summary>
/// An activation (staffing) request: its header and its position lines.
/// </summary>
public class ActivacionDto
{
    /// <summary>
    /// Null before creation. Creation sets it to one past the highest stored id, so 7 when the
    /// highest is 6.
    /// </summary>
    public int? IdActivacion { get; set; }
    public int? IdActivacionOldRef { get; set; }
    public int IdCatTipoActivacion { get; set; }
    /// <summary>
    /// Forced to 1 on create and on edit; the dashboard grid leaves out cancelled activations.
    /// </summary>
    public int IdCatEstatusActivacion { get; set; }
    /// <summary>
    /// A value of 3 with both approver ids above zero makes each new position wait for payroll and
    /// Dirección General approval.
    /// </summary>
    public int? IdTipoReferencia { get; set; }
    public int? numRef { get; set; }
    public int? IdCatAutorizaAdminNom { get; set; }
    public int? IdCatAutorizaAdminDG { get; set; }
    public string NombreCatAutorizaAdminNom { get; set; }
    public string NombreCatAutorizaAdminDG { get; set; }
    /// <summary>
    /// On edit, this and RowCreatedByIdUsuario are copied from the stored activation, not from the
    /// posted body.
    /// </summary>
    public DateTime RowCreatedAt { get; set; }
    public int RowCreatedByIdUsuario { get; set; }
    public int? IdCatClienteGeneral { get; set; }
    public string ClienteGenNombre { get; set; }
    public int? IdCliente { get; set; }
    public string ClienteNombre { get; set; }
    public int? IdDivision { get; set; }
    public string DivisionNombre { get; set; }
    public int? IdUnidadNegocio { get; set; }
    public string UnidadNegocioNombre { get; set; }
    public int Uen { get; set; }
    public int? PoautorizadoMin { get; set; }
    public int? IdEmpresaPag { get; set; }
    public string EmpresaNombre { get; set; }
    public int? IdCatCuentaGeneral { get; set; }
    public string CuentaGeneralNombre { get; set; }
    public int? IdCatCuentaProducto { get; set; }
    public string CuentaProductoNombre { get; set; }
    public int? IdCatTipoContrato { get; set; }
    public int? IdCatTipoPosicion { get; set; }
    public int? IdCatTipoNomina { get; set; }
    public int? IdCatTipoFacturacion { get; set; }
    public int? IdCatPeriodoFacturacion { get; set; }
    public DateTime FechaSLA { get; set; }
    public DateTime? FechaInicio { get; set; }
    public DateTime? FechaFin { get; set; }
    public string Observaciones { get; set; }
    public List<ActivacionDetalleDto> detallePosiciones { get; set; } = new();
}
