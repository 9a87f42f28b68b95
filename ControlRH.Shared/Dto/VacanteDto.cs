namespace ControlRH.Shared.Dto;

/// <summary>
/// A vacancy: its activation, full GCLAVE and category.
/// </summary>
public class VacanteDto
{
    public int IdActivacion { get; set; }
    public string GCLAVECompleta { get; set; }
    public string Categoria { get; set; }
}
