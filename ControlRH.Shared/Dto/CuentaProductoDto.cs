/*
 * A product account under a general account. Its id selects the categories getPuestos lists.
 */
namespace ControlRH.Shared.Dto;

public class CuentaProductoDto
{
    public int IdCatCuentaProducto { get; set; }
    public int IdCatCuentaGeneral { get; set; }
    public string Cuenta { get; set; }
    public bool? IsActive { get; set; }
}
