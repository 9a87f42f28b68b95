/*
 * Carries one vacancy, keyed by its full GCLAVE and its status. The activation endpoints create it
 * as Vacante with only key, status, date and category set; the personal fields describe whoever
 * holds it.
 */
namespace ControlRH.Shared.Dto;

/// <summary>
/// One position (vacancy) of an activation, with the person who holds it, if any.
/// </summary>
public class PuestoActivacionDto
{
    public int IdPuestoActivacion { get; set; }
    /// <summary>
    /// A PuestoActivacionEstatus value: 1 Vacante, 5 Asignado, 10 SolicitudBaja. Editing an
    /// activation drops only positions still at 1.
    /// </summary>
    public int? IdCatEstatusPuestoActivacion { get; set; }
    public DateTime? FechaEstatus { get; set; }
    public int? NoEmpleado { get; set; }
    public string NoEmpledoStr { get; set; }
    public string NombresPersonal { get; set; }
    public string ApaternoPersonal { get; set; }
    public string AmaternoPersonal { get; set; }
    public DateTime? FechaNacimientoPersonal { get; set; }
    public string DomicilioPersonal { get; set; }
    public int? CodigoPostal { get; set; }
    public string CveImssPesonal { get; set; }
    public string Rfcpersonal { get; set; }
    public string Telefono { get; set; }
    public string Telefono2 { get; set; }
    public int? TotalHijos { get; set; }
    public bool? CreditoInfonavit { get; set; }
    public string Email { get; set; }
    public string Categoria { get; set; }
    /// <summary>
    /// Root, hyphen and number, as in R-12. getConsecutivo parses the part after the hyphen to find
    /// the next free number.
    /// </summary>
    public string GclaveCompleta { get; set; }
    public string Observaciones { get; set; }
    public int? IdUsuarioEstatusBy { get; set; }
}
