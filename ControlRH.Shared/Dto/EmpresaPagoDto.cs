namespace ControlRH.Shared.Dto;

/// <summary>
/// The paying company of an activation.
/// </summary>
public class EmpresaPagoDto
{
    public int IdEmpresaPago { get; set; }
    public string Nombre { get; set; }
}
