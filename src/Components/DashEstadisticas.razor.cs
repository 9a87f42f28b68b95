using ControlRH.Shared.Dto;
using System.Net.Http.Headers;
using System.Text.Json;
using Radzen.Blazor;

using Microsoft.AspNetCore.Components;


using ControlRH.Shared;

namespace ControlRH.Client.Components
{
    public partial class DashEstadisticas
    {

    }
}
