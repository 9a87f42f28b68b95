/*
 * Carries one position line between the activation form and the API. When a line is filed, the
 * activation endpoints set IdActivacion and IdActivacionDetalle, then create its vacancies from
 * raiz_GCLAVE and the consecutive range.
 */
namespace ControlRH.Shared.Dto;

/// <summary>
/// A position line of an activation: how many vacancies of one category, their pay, days, hours,
/// place and block of consecutive GCLAVE numbers.
/// </summary>
public class ActivacionDetalleDto
{
    /// <summary>
    /// Null on a new line. Creating an activation clears it, and filing sets it to one past the
    /// highest stored line id.
    /// </summary>
    public int? IdActivacionDetalle { get; set; }
    public int? IdActivacion { get; set; }
    /// <summary>
    /// Each vacancy's key is this root, a hyphen and a number; root R with block 3 to 5 gives R-3,
    /// R-4 and R-5.
    /// </summary>
    public string raiz_GCLAVE { get; set; }
    public int IdCatPuesto { get; set; }
    public string Categoria { get; set; }
    public string PosicionDescripcion { get; set; }
    public string FuncionEspecificaDesc { get; set; }
    public decimal? SueldoDiarioBase { get; set; }
    public decimal? incentivoFijoDiario { get; set; }
    public bool Ayudas { get; set; }
    public decimal? AyudaDespensa { get; set; }
    public decimal? AyudaTransporteGasolina { get; set; }
    public decimal? AyudaTelefonia { get; set; }
    public bool Premios { get; set; }
    public decimal? PremioAsistencia { get; set; }
    public decimal? PremioPuntualidad { get; set; }
    public bool ApoyoAdicional { get; set; }
    public decimal? ApoyoAdicionalCant { get; set; }
    public bool PrimaDominical { get; set; }
    public bool isDiasFijo { get; set; }
    /// <summary>
    /// Day ids followed by commas, 1 for Lun through 7 for Dom; getWeekDays turns "1,3,5," into
    /// "Lun,Mie,Vie".
    /// </summary>
    public string IdsWeekDays { get; set; }
    public string WeekDays { get; set; }
    public int TotalDiasLaborables { get; set; }
    public int TotalDiasNoLaborables { get; set; }
    public bool IsHorarioFijo { get; set; }
    public string HorarioEntrada { get; set; }
    public string HorarioSalida { get; set; }
    public int CantidadVacantes { get; set; }
    public int IdCatRegion { get; set; }
    public int IdCatEstado { get; set; }
    public int IdCatLocalidad { get; set; }
    public string nombreRegion { get; set; }
    public string nombreEstado { get; set; }
    public string nombreLocalidad { get; set; }
    /// <summary>
    /// A null start counts from 1, and the range includes both ends. A null ConsecutivoFinal yields
    /// no positions.
    /// </summary>
    public int? ConsecutivoInicial { get; set; }
    public int? ConsecutivoFinal { get; set; }
    public string ObservacionesDetalle { get; set; }
}
