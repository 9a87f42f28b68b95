/*
 * An empty type with no properties to bind or send.
 */
namespace ControlRH.Shared.Dto;

public class CatTipoBajaDto
{
}
