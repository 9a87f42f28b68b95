namespace ControlRH.Client.Components;

public partial class DashTemporales
{
}
