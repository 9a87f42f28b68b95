/*
 * A termination type of the catalogue, with its id and description.
 */
namespace ControlRH.Shared.Dto;

public class CatTipoTerminacionDto
{
    public int IdCatTipoTerminacion { get; set; }
    public string Descripcion { get; set; }
}
