/*
 * Renders the Descripcion value in a seven-row text area inside a Radzen stack. Descripcion can
 * come from the route segment or be set as a parameter. Edits are written back only to this
 * component's Descripcion property.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Radzen;
using Radzen.Blazor;

namespace ControlRH.Client.Components
{
    /// <summary>
    /// The {Descripcion} segment fills the Descripcion parameter by name when the component is
    /// reached through this route.
    /// </summary>
    [Route("/FuncionEspecifica/{Descripcion}")]
    public class FuncionEspecifica : ComponentBase
    {
        [Inject]
        private DialogService dialogService { get; set; } = null!;

        [Inject]
        private NotificationService _NotificationService { get; set; } = null!;

        [Inject]
        private DialogService DialogService { get; set; } = null!;
        [Parameter]
        public string? Descripcion { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenStack>(0);
            builder.AddAttribute(1, "Gap", "0");
            builder.AddAttribute(2, "Class", "rz-text-truncate");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<RadzenTextArea>(4);
                stack.AddAttribute(5, "Rows", 7);
                stack.AddAttribute(6, "Name", "Función Específica");
                stack.AddAttribute(7, "Style", "width:100%");
                stack.AddAttribute(8, "Class", "rz-background-color-base-200");
                stack.AddAttribute(9, "Value", Descripcion);
                // Typed text updates Descripcion only inside this instance. When the route or
                // parent supplies a new value, Blazor overwrites the edited text on the next
                // parameter set.
                stack.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Descripcion = value));
                // The expression names the bound property for form field identification, mirroring
                // the Value and ValueChanged pair above.
                stack.AddAttribute(11, "ValueExpression", (Expression<Func<string>>)(() => Descripcion));
                stack.CloseComponent();
            }));
            builder.CloseComponent();
        }

    }
}
