namespace ControlRH.Shared.Dto;

public class VacanteDto
{
    public int IdActivacion { get; set; }
}
