/*
 * Holds the loading, paging, form, button and permission state fields of the SolicitudCategoria
 * page component.
 */
using System.Net.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.JSInterop;
using Radzen.Blazor;
using Radzen;
using ControlRH.Shared.Dto;
using Microsoft.AspNetCore.Components.Authorization;
using ControlRH.Client.Shared;

namespace ControlRH.Client.Pages.SolicitudCat
{
    public partial class SolicitudCategoria
    {
        /// <summary>
        /// Starts true, so the page begins in its loading state.
        /// </summary>
        bool isLoading = true;
        /// <summary>
        /// Placeholders take the current page, the page count and the total record count, in that
        /// order.
        /// </summary>
        string pagingSummaryFormat = "Mostrando página {0} de {1} <b>(total {2} registros)</b>";
        CatPuestoDto formNuevoPuesto = new CatPuestoDto();

        CatPuestoDto puesto2Edit = new CatPuestoDto();
        string bttnText = "Enviar solicitud";
        string bttnIcon = "send";
        /// <summary>
        /// Both start true, marking the position and category inputs invalid before any entry.
        /// </summary>
        bool puestoInvalido = true, categoriaInvalida = true;

        //Carga de permisos
        bool[] permisosSolicitudCategoria = new bool[13];


    }
}
