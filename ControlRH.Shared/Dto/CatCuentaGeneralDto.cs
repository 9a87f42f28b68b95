/*
 * A general account under one general client, with a nullable active flag.
 */
namespace ControlRH.Shared.Dto;

public class CatCuentaGeneralDto
{
    public int IdCatCuentaGeneral { get; set; }
    public int IdCatClienteGeneral { get; set; }
    public string NombreCuenta { get; set; }
    public string CuentaUEN { get; set; }
    public bool? IsActive { get; set; }
}
