using Microsoft.AspNetCore.Components;
using Radzen;
using Radzen.Blazor;
using System.Linq.Expressions;

namespace ControlRH.Client.Components;

public partial class DashAdmon
{

}
