/*
 * On start, the layout restores the logged-in user and session expiry from browser local storage,
 * and sends the visitor to /Login when either is missing or unreadable. A busy dialog covers the
 * load and is closed whatever the outcome. Once a user is found, a timer checks the stored expiry
 * every 37 seconds and redirects to /Login when the session has ended; Dispose stops that timer.
 */
#nullable disable
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using Radzen;
using Radzen.Blazor;
using ControlRH.Client.Components;
using ControlRH.Shared.LoginDtos;
using System;
using System.Threading.Tasks;

namespace ControlRH.Client.Shared
{
    public partial class NewMainLayout : LayoutComponentBase, IDisposable
    {     
        /// <summary>
        /// Created only when a stored user exists, so it is null on the redirect paths;
        /// OnTimerElapsed and Dispose both dispose it.
        /// </summary>
        private System.Timers.Timer sessionTimer;
        private DateTime SessionExpDateTime;
        private bool sidebar1Expanded = true;
        public UsuarioPODto UserLogged { get; set; }
        public string HeadBarTitle { get; set; }

        [Inject] private ILocalStorageService _LocalStorage { get; set; }
        [Inject] private NotificationService NotificationService { get; set; }
        [Inject] private DialogService DialogService { get; set; }
        [Inject] private NavigationManager NavManager { get; set; }
        [Inject] private TooltipService _TooltipService { get; set; }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Not awaited, because Radzen's OpenAsync task completes only when the dialog
                // closes, which happens in the finally block below.
                ShowBusyDialog();
                string userLogged = await _LocalStorage.GetItemAsync<string>("Usr");
                if (userLogged != null)
                {
                    string jsonDate = await _LocalStorage.GetItemAsync<string>("SessionExpDateTime");
                    // A missing or unparseable date throws here and falls into the catch, which
                    // redirects to login before any timer exists.
                    SessionExpDateTime = DateTime.Parse(jsonDate);
                    sessionTimer = new System.Timers.Timer();
                    // The interval is in milliseconds, so expiry is checked every 37 seconds and a
                    // session can outlive its expiry by up to that long.
                    sessionTimer.Interval = 37000;
                    sessionTimer.Elapsed += OnTimerElapsed;
                    sessionTimer.Enabled = true;
                    UserLogged = JsonConvert.DeserializeObject<UsuarioPODto>(userLogged);
                }
                else
                {
                    NavManager.NavigateTo($"/Login", false, false);
                }
            }
            catch
            {
                NavManager.NavigateTo($"/Login", false, false);
            }
            finally
            {
                // Runs on success, redirect and exception alike, closing the busy dialog opened at
                // the start.
                DialogService.Close(null);
            }

            // Re-renders so the layout picks up UserLogged once it has been set.
            await InvokeAsync(StateHasChanged);
        }

        private async Task ShowBusyDialog()
        {
            await DialogService.OpenAsync<Loader>("", null, new DialogOptions()
            {
                ShowTitle = false,
                Style = "min-height:auto;min-width:auto;width:auto",
                CloseDialogOnEsc = false,
            });

        }

        private void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Once the expiry has passed, the timer is disposed so later ticks do not repeat the
            // notice and redirect.
            if (SessionExpDateTime < DateTime.Now)
            {
                sessionTimer.Dispose();
                NotificationService.Notify(new NotificationMessage()
                {
                    Severity = NotificationSeverity.Error,
                    Summary = $"Sesión Caducada",
                    Detail = $"Ingrese Nuevamente"
                });
                NavManager.NavigateTo($"/Login", false, false);
            }

            // An expiry more than three days ahead, for example now plus four days, is handled the
            // same as an expired one; both checks cannot be true on the same tick.
            if (SessionExpDateTime > DateTime.Now.AddDays(3.0))
            {
                sessionTimer.Dispose();
                NotificationService.Notify(new NotificationMessage()
                {
                    Severity = NotificationSeverity.Error,
                    Summary = $"Sesión Caducada",
                    Detail = $"Ingrese Nuevamente"
                });
                NavManager.NavigateTo($"/Login", false, false);
            }
        }

        void ShowTooltipSideBar(ElementReference elementReference, TooltipOptions options = null)
        {
            if (sidebar1Expanded)
            {
                _TooltipService.Open(elementReference, "Cerrar menu lateral", options);
            }
            else
            {
                _TooltipService.Open(elementReference, "Abrir menu lateral", options);
            }
        }

        void ShowTooltip(ElementReference elementReference, TooltipOptions options) => _TooltipService.Open(elementReference, options.Text, options);

        public void Dispose()
        {
            if (sessionTimer != null)
            {
                sessionTimer.Dispose();
            }
        }
    }
}
