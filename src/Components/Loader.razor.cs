using Microsoft.AspNetCore.Components;
using Radzen;
using Blazored.LocalStorage;

namespace ControlRH.Client.Components;

public partial class Loader
{
}
