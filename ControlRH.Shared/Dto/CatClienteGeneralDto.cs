/*
 * A general client of the catalogue, with an active flag that may be null.
 */
namespace ControlRH.Shared.Dto;

public class CatClienteGeneralDto
{
    public int IdCatClienteGeneral { get; set; }
    public string NombreCliente { get; set; }
    public string NombreEvdaniaStructure { get; set; }
    public bool? isActive { get; set; }
}
