/*
 * A routable page that, when initialized, looks in local storage for a saved user. It sends the
 * browser to the login page when no user is found, and otherwise loads the list of completed
 * terminations using that user's token.
 */
using System.Collections.Generic;
using Blazored.LocalStorage;
using ControlRH.Client.Services;
using ControlRH.Client.Shared;
using ControlRH.Shared.Dto;
using ControlRH.Shared.LoginDtos;
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;

namespace ControlRH.Client.Pages.SolitudBaja
{
    [Route("/BajasRealizadas")]
    [Layout(typeof(NewMainLayout))]
    public partial class GridBajas
    {
        [Inject]
        private IServiceSolicitudBaja _serviceSolicitudBaja { get; set; }

        /// <summary>
        /// Starts empty so the page has a list before the asynchronous load finishes, and is then
        /// replaced whole by the service result.
        /// </summary>
        List<FormatoBajaDto> _ListaformatoBajaDto = new List<FormatoBajaDto>();

        [Inject]
        private IServiceGClave _serviceGClave { get; set; }

        [Inject]
        private ILocalStorageService localStorage { get; set; }

        [Inject]
        private NavigationManager NavManager { get; set; }

        /// <summary>
        /// The list of terminations comes from the GClave service with the stored user's token.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var localUsr = await localStorage.GetItemAsync<string>("Usr");
            // A missing entry means there is no session, and returning right after the redirect
            // avoids deserializing a null value.
            if (localUsr == null)
            {
                NavManager.NavigateTo("/Login");
                return;
            }
            // The stored value is the user object as JSON text, and its Token is passed to the
            // list request.
            var Usr = JsonConvert.DeserializeObject<UsuarioPODto>(localUsr);
            _ListaformatoBajaDto = await _serviceGClave.ObtieneListaBajaAsync(Usr.Token);
        }
    }
}
