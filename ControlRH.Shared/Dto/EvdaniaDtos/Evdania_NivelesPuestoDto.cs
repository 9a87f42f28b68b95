/*
 * A position level with id and name, which CatPuestoDto links by Evdania_NivelesPuestoId.
 */
namespace ControlRH.Shared.Dto.EvdaniaDtos;

public class Evdania_NivelesPuestoDto
{
    public int Id { get; set; }
    public string Name { get; set; }
}
