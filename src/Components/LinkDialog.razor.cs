using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Radzen;

namespace ControlRH.Client.Components;

public partial class LinkDialog
{
    //InyectarServicios///
    [Inject]
    DialogService Service { get; set; }
    /// <summary>
    /// Opens the "copied" tooltip over the copy button once the link is on the clipboard.
    /// </summary>
    [Inject]
    private TooltipService tooltipService { get; set; }

    [Parameter]
    public string nombre { get; set; }

    [Parameter]
    public string link { get; set; }

    //Propiedades privadas de la clase//
    [Inject]
    private IJSRuntime JsRuntime { get; set; }

    private Radzen.Blazor.RadzenButton radzenButton { get; set; }

    // Metodo para cerrar//
    public async Task BtnCerrar()
    {
        // Closes the dialog on top of the DialogService stack with no result.
        Service.Close();
    }

    public async Task BtnCopiar()
    {
        // Loads the JS module on every click and releases it after the copy. The copy cannot run
        // until this import resolves.
        await using var module = await JsRuntime.InvokeAsync<IJSObjectReference>("import", "./scripts/clipboardCopy.js");

        await module.InvokeAsync<object>("copyToClipboard", link);

        // The tooltip only opens after the copy call returns. A failed copy throws before this
        // line, so no success message is shown. It lasts 3000 ms.
        ShowTooltip(radzenButton.Element, new TooltipOptions() { Style = "background-color: lightgray; color: black", Duration = 3000 });
    }

    void ShowTooltip(ElementReference elementReference, TooltipOptions options = null) =>
        tooltipService.Open(elementReference, "Se copio con éxito en el portapapeles", options);
}
