namespace ControlRH.Shared.Dto;

public class ActivacionDetalleDto
{
    public decimal? SueldoDiarioBase { get; set; }
    public decimal? incentivoFijoDiario { get; set; }
    public bool? Ayudas { get; set; }
    public decimal? AyudaDespensa { get; set; }
    public decimal? AyudaTransporteGasolina { get; set; }
    public decimal? AyudaTelefonia { get; set; }
    public bool? Premios { get; set; }
    public decimal? PremioAsistencia { get; set; }
    public decimal? PremioPuntualidad { get; set; }
    public bool? ApoyoAdicional { get; set; }
    public decimal? ApoyoAdicionalCant { get; set; }
}
