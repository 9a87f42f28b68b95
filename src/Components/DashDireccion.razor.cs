using ControlRH.Shared.Dto;
using Microsoft.AspNetCore.Components;
using Radzen;
using System.Net.Http;

namespace ControlRH.Client.Components;
public partial class DashDireccion
{

}
