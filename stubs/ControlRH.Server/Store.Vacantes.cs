// Stand-in for the missing API server: the hired people ("altas") who wait for a vacancy, and the
// status ids the vacancy dialogs leave on activations and their positions.
using ControlRH.Shared.Dto;

namespace ControlRH.Server;

public partial class Store
{
    /// <summary>Hired people; one is placed once a position of an activation holds their number.</summary>
    public List<Alta> Altas { get; set; } = new();

    /// <summary>An activation closed through "Conservar colaboradores".</summary>
    public const int ActivacionCancelada = 3;
}

/// <summary>A hired person and the category they were hired for.</summary>
public class Alta : AltumDto
{
    public string Categoria { get; set; }
}
