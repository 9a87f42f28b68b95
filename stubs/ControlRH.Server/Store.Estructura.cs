// Stand-in for the missing API server: the structure tree (general clients, general accounts,
// product accounts, and the positions of each product account with their levels), shared by the
// tree admin page, Solicitud de Categoría and the activations.
using ControlRH.Shared.Dto;
using ControlRH.Shared.Dto.EvdaniaDtos;

namespace ControlRH.Server;

public partial class Store
{
    public List<CatClienteGeneralDto> ClientesGenerales { get; set; } = new();
    public List<CatCuentaGeneralDto> CuentasGenerales { get; set; } = new();
    public List<CuentaProductoDto> CuentasProducto { get; set; } = new();

    /// <summary>Positions per product account: approved ones have a category, requests have "".</summary>
    public List<CatPuestoDto> Puestos { get; set; } = new();
    public List<Evdania_NivelesPuestoDto> NivelesPuesto { get; set; } = new();
}
