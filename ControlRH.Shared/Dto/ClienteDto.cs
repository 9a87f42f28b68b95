/*
 * A client. The posted IdCliente filters the divisions list endpoint.
 */
namespace ControlRH.Shared.Dto;

public class ClienteDto
{
    public int IdCliente { get; set; }
    public string Nombre { get; set; }
}
