namespace ControlRH.Client.Components;

public partial class DashOperaciones
{
}
