/*
 * An empty type with no properties; it serializes as an empty object.
 */
namespace ControlRH.Shared.Dto;

public class CatMotivoBajaDto
{
}
