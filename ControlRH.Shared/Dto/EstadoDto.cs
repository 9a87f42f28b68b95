/*
 * A state. Its posted id filters the localities list endpoint.
 */
namespace ControlRH.Shared.Dto;

public class EstadoDto
{
    public int IdCatEstado { get; set; }
    public string Nombre { get; set; }
}
