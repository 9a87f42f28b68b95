/*
 * A termination reason of the catalogue, with its id and description.
 */
namespace ControlRH.Shared.Dto;

public class CatTerminacionMotivoDto
{
    public int IdCatTerminacionMotivo { get; set; }
    public string Descripcion { get; set; }
}
