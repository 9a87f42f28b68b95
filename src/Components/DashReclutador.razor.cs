using ControlRH.Shared.Dto;
using Microsoft.AspNetCore.Components;
using Radzen;

namespace ControlRH.Client.Components;

public partial class DashReclutador
{
}
