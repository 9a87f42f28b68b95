/*
 * Holds the fixed title, Radzen danger alert style and Spanish message text for the not-authorized
 * notice; nothing in this code changes them.
 */
using Microsoft.AspNetCore.Components;
namespace ControlRH.Client.Components;

public partial class Unauthorized
{
    private string _alertTitle = "¡No autorizado!";
    private Radzen.AlertStyle _alertStyle = Radzen.AlertStyle.Danger;
    private string _alertContent = "No tiene permiso para realizar esta operación o acceder a este contenido. Por favor, contacta al administrador del sistema para obtener más información.";
}
