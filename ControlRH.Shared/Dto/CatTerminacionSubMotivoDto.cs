/*
 * A termination sub-reason, whose id FormatoBajaDto stores with its description.
 */
namespace ControlRH.Shared.Dto;

public class CatTerminacionSubMotivoDto
{
    public int IdCatTerminacionSubMotivo { get; set; }
    public string Descripcion { get; set; }
}
