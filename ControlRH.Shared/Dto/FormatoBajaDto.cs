/*
 * Holds one termination form: requester and the person leaving, the real leaving date, the chosen
 * sub-reason with the type, reason and sub-reason texts, items returned, debts, and settlement and
 * vacancy flags.
 */
namespace ControlRH.Shared.Dto;

public class FormatoBajaDto
{
    public int IdFormatoBaja { get; set; }
    public int NumeroEmpleado { get; set; }
    public string Unidad { get; set; }
    public string NombreSolicitante { get; set; }
    public DateTime FechaSolicitudBaja { get; set; }
    public string PuestoSolicitante { get; set; }
    public string NombrePersonalBaja { get; set; }
    public DateTime FechaBajaReal { get; set; }
    public string PuestoBaja { get; set; }
    /// <summary>
    /// The leaving person's full position key, root hyphen number.
    /// </summary>
    public string GClave { get; set; }
    /// <summary>
    /// Only the sub-reason is kept as an id; type and reason travel as description texts.
    /// </summary>
    public int IdCatTerminacionSubMotivo { get; set; }
    public string DescripcionTipoTerminacion { get; set; }
    public string DescripcionMotivoTerminacion { get; set; }
    public string DescripcionSubMotivoTerminacion { get; set; }
    public string JustificacionBaja { get; set; }
    /// <summary>
    /// Each returned-items flag pairs with the Especificar text right after it.
    /// </summary>
    public bool EntregoUniformes { get; set; }
    public string EspecificarEU { get; set; }
    public bool EntregoHerramientasTrabajo { get; set; }
    public string EspecificarEHT { get; set; }
    public bool EntregoMaterialPromocional { get; set; }
    public string EspecificarEMP { get; set; }
    public bool EntregoArticulosPromocionales { get; set; }
    public string EspecificarEAP { get; set; }
    public bool AdeudosAnteEmpresa { get; set; }
    public bool DebeIncentivo { get; set; }
    public int? NumeroFolio { get; set; }
    public bool FondoFijo { get; set; }
    public bool Remesa { get; set; }
    public bool SeLiberaFiniquito { get; set; }
    public string Observaciones { get; set; }
    public bool SeCubreVacante { get; set; }
}
