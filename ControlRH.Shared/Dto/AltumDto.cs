/*
 * Holds one employee's number, name parts, position, Costos_D, birth date, address, social
 * security, tax and contact data. Numbers and dates are nullable, so absent values stay null.
 */
namespace ControlRH.Shared.Dto;

public class AltumDto
{
    public string Costos_D { get; set; }
    public string Nombre { get; set; }
    public string Paterno { get; set; }
    public string Materno { get; set; }
    public string Puesto { get; set; }
    public int? Empleado { get; set; }
    public DateTime? Fecha_Nacimiento { get; set; }
    public string Calle { get; set; }
    public string Numero_Calle { get; set; }
    public string Codigo_Postal { get; set; }
    public string Cedula_Imss { get; set; }
    public string Rfc { get; set; }
    public string Telefono_Propio { get; set; }
    public string Telefono_Recado { get; set; }
    public int? Numero_De_Hijos { get; set; }
    /// <summary>
    /// A string here, while PuestoActivacionDto keeps the same fact as a nullable bool.
    /// </summary>
    public string Credito_Infonavit { get; set; }
    public string Email { get; set; }
}
