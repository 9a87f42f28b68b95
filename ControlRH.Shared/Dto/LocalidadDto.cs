/*
 * A locality of a state, listed once that state is chosen.
 */
namespace ControlRH.Shared.Dto;

public class LocalidadDto
{
    public int IdCatLocalidad { get; set; }
    public string Nombre { get; set; }
}
