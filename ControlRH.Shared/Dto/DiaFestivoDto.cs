namespace ControlRH.Shared.Dto;

/// <summary>
/// A holiday (at midnight): no project may start on it.
/// </summary>
public class DiaFestivoDto
{
    public DateTime FechaFestivo { get; set; }
}
