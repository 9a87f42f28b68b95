/*
 * A billing period of the catalogue, with its id and name.
 */
namespace ControlRH.Shared.Dto;

public class PeriodoFacturacionDto
{
    public int IdCatPeriodoFacturacion { get; set; }
    public string Nombre { get; set; }
}
