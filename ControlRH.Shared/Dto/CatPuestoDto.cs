/*
 * A position category of one product account, with its base daily pay and optional aids, premiums
 * and extra support. The getPuestos endpoint lists only the active categories of the requested
 * account whose Categoria is non-empty.
 */
namespace ControlRH.Shared.Dto;

public class CatPuestoDto
{
    public int IdCatPuesto { get; set; }
    public int IdCatCuentaProducto { get; set; }
    public string NombreCuentaProducto { get; set; }
    public string Categoria { get; set; }
    public string Puesto { get; set; }
    public int? Evdania_NivelesPuestoId { get; set; }
    public string NombreNivelesPuesto { get; set; }
    /// <summary>
    /// Not nullable, so a missing value reads as 0, while ActivacionDetalleDto.SueldoDiarioBase is
    /// nullable.
    /// </summary>
    public decimal SueldoDiario { get; set; }
    public decimal? incentivoFijoDiario { get; set; }
    public string DescripcionPublica { get; set; }
    public string FuncionesPublicas { get; set; }
    public string Caja { get; set; }
    /// <summary>
    /// These nullable flags correspond to plain bools on the activation line.
    /// </summary>
    public bool? Ayudas { get; set; }
    public decimal? AyudaDespensa { get; set; }
    public decimal? AyudaTransporteGasolina { get; set; }
    public decimal? AyudaTelefonia { get; set; }
    public bool? Premios { get; set; }
    public decimal? PremioAsistencia { get; set; }
    public decimal? PremioPuntualidad { get; set; }
    public bool? ApoyoAdicional { get; set; }
    public decimal? ApoyoAdicionalCant { get; set; }
    public bool? PrimaDominical { get; set; }
    public bool IsActive { get; set; }
    public DateTime? IsActiveAt { get; set; }
    public int IsActiveByIdUsuario { get; set; }
    public int CreatedByIdUsuario { get; set; }
    public DateTime? CreatedAt { get; set; }
}
