namespace ControlRH.Shared.Dto;

/// <summary>
/// An approver of activations (payroll or Dirección General).
/// </summary>
public class CatAutorizaAdminDto
{
    public int IdCatAutorizaAdmin { get; set; }
    public string Nombre { get; set; }
}
