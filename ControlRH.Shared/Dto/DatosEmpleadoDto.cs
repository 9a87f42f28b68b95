/*
 * One employee's number, names, position, last boss, hire date and termination-request date. Both
 * dates are non-nullable, so missing values read as DateTime.MinValue.
 */
namespace ControlRH.Shared.Dto;

public class DatosEmpleadoDto
{
    public int empleado { get; set; }
    public string paterno { get; set; }
    public string materno { get; set; }
    public string nombre { get; set; }
    public string puesto { get; set; }
    public string Nombre_Ultimo_Jefe { get; set; }
    public DateTime fecha_alta { get; set; }
    public string costos_d { get; set; }
    public string region_d { get; set; }
    public DateTime fechaSolictudBaja { get; set; }
}
