namespace ControlRH.Shared.Dto;

public class CuentaProductoDto
{
    public int IdCatCuentaProducto { get; set; }
}
