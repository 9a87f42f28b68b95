// Stand-in for the missing API server: the structure tree (general clients, general accounts,
// product accounts), shared by the tree admin page, Solicitud de Categoría and the activations.
using ControlRH.Shared.Dto;

namespace ControlRH.Server;

public partial class Store
{
    public List<CatClienteGeneralDto> ClientesGenerales { get; set; } = new();
    public List<CatCuentaGeneralDto> CuentasGenerales { get; set; } = new();
    public List<CuentaProductoDto> CuentasProducto { get; set; } = new();
}
