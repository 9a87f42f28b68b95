/*
 * Home page component at the site root. On initialization it sets the layout title, opens a Radzen
 * busy dialog, and reads the serialized user from browser local storage under the key "Usr" into
 * Usr. It sends the browser to /Login when that key is absent or reading it fails, and closes the
 * dialog once the attempt ends. Rendering is built by hand with RenderTreeBuilder: while Usr is
 * null only a loader is drawn, and once it is set the page shows a welcome card, a card with the
 * user's alias and a logo image.
 */
using ControlRH.Client.Components;
using ControlRH.Client.Shared;
using ControlRH.Shared.LoginDtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;
using Radzen;
using Radzen.Blazor;
using System.Threading.Tasks;

namespace ControlRH.Client.Pages.Home
{
    [Route("/")]
    [Layout(typeof(NewMainLayout))]
    public class Index : ComponentBase
    {
        /// <summary>
        /// Set only by OnInitializedAsync from local storage. It stays null until then, or for good
        /// if the read fails, and BuildRenderTree uses null to choose the loader view.
        /// </summary>
        private UsuarioPODto Usr;

        /// <summary>
        /// Filled when NewMainLayout cascades itself. OnInitializedAsync writes to it before
        /// anything else, so the page depends on being rendered inside that layout.
        /// </summary>
        [CascadingParameter]
        public NewMainLayout Layout { get; set; }


        [Inject]
        private NotificationService NotificationService { get; set; }

        [Inject]
        private DialogService DialogService { get; set; }

        [Inject]
        private NavigationManager NavManager { get; set; }

        [Inject]
        private Blazored.LocalStorage.ILocalStorageService localStorage { get; set; }

        protected async override Task OnInitializedAsync()
        {
            Layout.HeadBarTitle = "Inicio";

            // Requests a render of this component before the storage read, so the loader branch of
            // BuildRenderTree can show while the awaits below are pending.
            await InvokeAsync(StateHasChanged);
            try
            {
                // The task from ShowBusyDialog is not awaited, so the storage read starts while
                // the dialog is open. The Radzen OpenAsync task only completes when the dialog
                // closes, so awaiting it here would wait for DialogService.Close in the finally
                // block.
                ShowBusyDialog();
                // A null result means nothing was stored under "Usr". Any exception here or during
                // deserialization falls through to the catch.
                string localUsr = await localStorage.GetItemAsync<string>("Usr");
                if (localUsr != null)
                {
                    Usr = JsonConvert.DeserializeObject<UsuarioPODto>(localUsr);
                }
                else
                {
                    NavManager.NavigateTo("/Login");
                }

            }
            catch
            {
                // Covers a failed storage read or malformed JSON: the user is sent to the login
                // page instead of seeing an error.
                NavManager.NavigateTo("/Login");
            }
            finally
            {
                // Runs on success, redirect and failure alike, so the busy dialog is dismissed on
                // every outcome.
                DialogService.Close();
            }

        }

        /// <summary>
        /// Opens the Loader component as a modal with no title, sized to its content. Esc is
        /// disabled so the user cannot dismiss it while loading runs.
        /// </summary>
        private async Task ShowBusyDialog()
        {


            await DialogService.OpenAsync<Loader>("", null, new DialogOptions { ShowTitle = false, Style = "min-height:auto;min-width:auto;width:auto", CloseDialogOnEsc = false });

        }

        /// <summary>
        /// Each builder call carries a fixed sequence number that the renderer uses to match frames
        /// between renders. Here they rise in source order and must stay constant and distinct when
        /// calls are added or moved. The content nests three RadzenStacks: a full-width vertical
        /// stack, a wrapping horizontal row that spreads its children apart, and a vertical column
        /// holding the two cards, with the logo beside that column.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<PageTitle>(0);
            __builder.AddAttribute(1, "ChildContent", new RenderFragment(titleBuilder =>
            {
                titleBuilder.AddContent(2, "ControlRH - Inicio");
            }));
            __builder.CloseComponent();

            // The first render happens while OnInitializedAsync is still awaiting, so Usr is null
            // and only a padded loader is drawn. The early return skips every frame that reads
            // Usr.
            if (Usr == null)
            {
                __builder.OpenElement(3, "div");
                __builder.AddAttribute(4, "class", "rz-p-4");
                __builder.AddAttribute(5, "b-gb9uu0tmqw");
                __builder.OpenComponent<Loader>(6);
                __builder.CloseComponent();
                __builder.CloseElement();
                return;
            }

            __builder.OpenComponent<RadzenStack>(7);
            __builder.AddAttribute(8, "Orientation", Orientation.Vertical);
            __builder.AddAttribute(9, "AlignItems", AlignItems.Center);
            __builder.AddAttribute(10, "JustifyContent", JustifyContent.Normal);
            __builder.AddAttribute(11, "Gap", "1rem");
            __builder.AddAttribute(12, "Wrap", FlexWrap.NoWrap);
            __builder.AddAttribute(13, "Style", "width: 100%");
            __builder.AddAttribute(14, "ChildContent", new RenderFragment(outerBuilder =>
            {
                outerBuilder.OpenComponent<RadzenStack>(15);
                outerBuilder.AddAttribute(16, "Orientation", Orientation.Horizontal);
                outerBuilder.AddAttribute(17, "AlignItems", AlignItems.Center);
                outerBuilder.AddAttribute(18, "JustifyContent", JustifyContent.SpaceBetween);
                outerBuilder.AddAttribute(19, "Gap", "1rem");
                outerBuilder.AddAttribute(20, "Wrap", FlexWrap.Wrap);
                // Because this row wraps, the logo can move below the card column when the
                // available width is less than the cards plus the logo.
                outerBuilder.AddAttribute(21, "Style", "width: 100%");
                outerBuilder.AddAttribute(22, "ChildContent", new RenderFragment(rowBuilder =>
                {
                    rowBuilder.OpenComponent<RadzenStack>(23);
                    rowBuilder.AddAttribute(24, "Orientation", Orientation.Vertical);
                    rowBuilder.AddAttribute(25, "AlignItems", AlignItems.Start);
                    rowBuilder.AddAttribute(26, "JustifyContent", JustifyContent.Normal);
                    rowBuilder.AddAttribute(27, "Gap", "1rem");
                    rowBuilder.AddAttribute(28, "Wrap", FlexWrap.NoWrap);
                    rowBuilder.AddAttribute(29, "ChildContent", new RenderFragment(cardsBuilder =>
                    {
                        cardsBuilder.OpenComponent<RadzenCard>(30);
                        cardsBuilder.AddAttribute(31, "class", "rz-shadow-0 rz-border-radius-3 rz-p-0");
                        // The cards have fixed pixel widths of 600 and 400, so the column does not
                        // shrink them to fit narrow screens.
                        cardsBuilder.AddAttribute(32, "Style", "background-color: blueviolet; width: 600px;");
                        cardsBuilder.AddAttribute(33, "ChildContent", new RenderFragment(welcomeCardBuilder =>
                        {
                            welcomeCardBuilder.OpenComponent<RadzenText>(34);
                            welcomeCardBuilder.AddAttribute(35, "TextStyle", TextStyle.H3);
                            welcomeCardBuilder.AddAttribute(36, "class", "rz-color-on-primary-light");
                            welcomeCardBuilder.AddAttribute(37, "Style", "text-align:center;");
                            welcomeCardBuilder.AddAttribute(38, "ChildContent", new RenderFragment(welcomeTextBuilder =>
                            {
                                welcomeTextBuilder.AddMarkupContent(39, "<strong b-gb9uu0tmqw>Bienvenido a ControlRH Web</strong>");
                            }));
                            welcomeCardBuilder.CloseComponent();
                        }));
                        cardsBuilder.CloseComponent();
                        cardsBuilder.AddMarkupContent(40, "\r\n                ");
                        cardsBuilder.OpenComponent<RadzenCard>(41);
                        cardsBuilder.AddAttribute(42, "class", "rz-shadow-0 rz-border-radius-3 rz-p-0");
                        cardsBuilder.AddAttribute(43, "Style", "background-color: blueviolet; width: 400px;");
                        cardsBuilder.AddAttribute(44, "ChildContent", new RenderFragment(aliasCardBuilder =>
                        {
                            aliasCardBuilder.OpenComponent<RadzenText>(45);
                            aliasCardBuilder.AddAttribute(46, "TextStyle", TextStyle.H5);
                            aliasCardBuilder.AddAttribute(47, "class", "rz-color-on-primary-light");
                            aliasCardBuilder.AddAttribute(48, "Style", "text-align:center;");
                            aliasCardBuilder.AddAttribute(49, "ChildContent", new RenderFragment(aliasTextBuilder =>
                            {
                                aliasTextBuilder.OpenElement(50, "strong");
                                aliasTextBuilder.AddAttribute(51, "b-gb9uu0tmqw");
                                // Reads the alias through the nested usuario object of the stored
                                // DTO, so this depends on the stored JSON having filled that
                                // object.
                                aliasTextBuilder.AddContent(52, Usr.usuario.Alias);
                                aliasTextBuilder.CloseElement();
                            }));
                            aliasCardBuilder.CloseComponent();
                        }));
                        cardsBuilder.CloseComponent();
                    }));
                    rowBuilder.CloseComponent();
                    rowBuilder.AddMarkupContent(53, "\r\n            ");
                    rowBuilder.OpenComponent<RadzenImage>(54);
                    rowBuilder.AddAttribute(55, "Path", "Images/cosmicLogo.png");
                    rowBuilder.AddAttribute(56, "Style", "width: 5rem;");
                    rowBuilder.CloseComponent();
                }));
                outerBuilder.CloseComponent();
            }));
            __builder.CloseComponent();
        }
    }
}
