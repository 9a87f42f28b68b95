using System.Collections.Generic;
using ControlRH.Client.Services;
using ControlRH.Client.Shared;
using ControlRH.Shared.Dto;
using Microsoft.AspNetCore.Components;

namespace ControlRH.Client.Pages.SolitudBaja
{
    [Route("/BajasRealizadas")]
    [Layout(typeof(NewMainLayout))]
    public partial class GridBajas
    {
        /// <summary>
        /// Set by injection, so it cannot be used in field initializers.
        /// </summary>
        [Inject]
        private IServiceSolicitudBaja _serviceSolicitudBaja { get; set; }

        /// <summary>
        /// Starts empty, so the grid renders with no rows until the service fills it.
        /// </summary>
        List<FormatoBajaDto> _ListaformatoBajaDto = new List<FormatoBajaDto>();
    }
}
