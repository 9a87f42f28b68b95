/*
 * Renders a page skeleton that is shown only to a user found in browser local storage; anyone else
 * is sent to "/Login". OnInitializedAsync sets the layout's header title, then reads the "Usr"
 * entry and deserializes it into Usr. A missing entry or any exception redirects to the login
 * route. BuildRenderTree reads the Usr and isLoading fields that initialization writes, drawing a
 * loader until both allow the page. After that it draws a centered stack holding a title card, a
 * logo and a body card.
 */
using ControlRH.Client.Components;
using ControlRH.Client.Shared;
using ControlRH.Shared.LoginDtos;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Newtonsoft.Json;
using Radzen;
using Radzen.Blazor;
using System.Timers;

namespace ControlRH.Client.Pages
{
    /// <summary>
    /// The page is hosted inside NewMainLayout, which cascades itself to the Layout parameter that
    /// initialization writes the header title into.
    /// </summary>
    [Layout(typeof(Shared.NewMainLayout))]
    [Route("/Template")]
    public class TemplatePage : ComponentBase
    {
        /// <summary>
        /// Starts true so the first render, which can happen before the storage read finishes,
        /// shows the loader instead of the page.
        /// </summary>
        private bool isLoading = true;
        private UsuarioPODto Usr;

        [CascadingParameter]
        public NewMainLayout? Layout { get; set; }

        [Inject]
        private NotificationService NotificationService { get; set; }

        [Inject]
        private TooltipService _TooltipService { get; set; }

        [Inject]
        private DialogService DialogService { get; set; }

        [Inject]
        private NavigationManager NavManager { get; set; }

        [Inject]
        private ILocalStorageService localStorage { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // A null Layout would throw here, before the try block, so it would not be turned into
            // a login redirect. The render is queued before the first storage await, so the loader
            // is drawn while the read is pending.
            Layout!.HeadBarTitle = "Template";
            await InvokeAsync(StateHasChanged);

            try
            {
                isLoading = true;

                // A missing key comes back as null and is treated as "not logged in". An entry
                // holding invalid JSON throws instead and is handled by the catch.
                var localUsr = await localStorage.GetItemAsync<string>("Usr");
                if (localUsr != null)
                {
                    Usr = JsonConvert.DeserializeObject<UsuarioPODto>(localUsr);
                }
                else
                {
                    NavManager.NavigateTo("/Login");
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether from the storage call or from deserialization, is handled
                // the same way as a missing user.
                NavManager.NavigateTo("/Login");
            }
            finally
            {
                // The flag is cleared on every path, but the loader still shows while Usr is null,
                // so a redirect never briefly shows the page content.
                isLoading = false;
            }
        }

        /// <summary>
        /// The task from OpenAsync completes only when the dialog is closed, so a caller awaiting
        /// this method waits until something calls DialogService.Close.
        /// </summary>
        private async Task ShowBusyDialog()
        {
            var result = await DialogService.OpenAsync<Loader>(
                "",
                null,
                new DialogOptions()
                {
                    ShowTitle = false,
                    Style = "min-height:auto;min-width:auto;width:auto",
                    CloseDialogOnEsc = false
                }
                );
        }

        /// <summary>
        /// The tooltip text comes from the options' own Text property, so callers set it there
        /// rather than passing it separately.
        /// </summary>
        void ShowTooltip(ElementReference elementReference, TooltipOptions options) => _TooltipService.Open(elementReference, options.Text, options);

        /// <summary>
        /// Each integer passed to the builder is a sequence number the renderer uses to match
        /// frames between renders. Each must be a fixed literal that is unique within this method,
        /// so new frames need new numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Usr == null || isLoading)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "rz-p-4");
                builder.OpenComponent<Loader>(2);
                builder.CloseComponent();
                builder.CloseElement();
                return;
            }

            builder.OpenComponent<RadzenStack>(3);
            builder.AddAttribute(4, "Orientation", Orientation.Vertical);
            builder.AddAttribute(5, "AlignItems", AlignItems.Center);
            builder.AddAttribute(6, "JustifyContent", JustifyContent.Normal);
            builder.AddAttribute(7, "Gap", "1rem");
            builder.AddAttribute(8, "Wrap", FlexWrap.NoWrap);
            builder.AddAttribute(9, "Style", "width: 100%");
            builder.AddAttribute(10, "class", "puff-in-center");
            // A component's child content is passed as a RenderFragment attribute. The lambda's
            // builder writes the nested frames, and every OpenComponent inside it must be matched
            // by its own CloseComponent.
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<RadzenStack>(12);
                content.AddAttribute(13, "Orientation", Orientation.Horizontal);
                content.AddAttribute(14, "AlignItems", AlignItems.Center);
                content.AddAttribute(15, "JustifyContent", JustifyContent.SpaceBetween);
                content.AddAttribute(16, "Gap", "1rem");
                content.AddAttribute(17, "Wrap", FlexWrap.Wrap);
                content.AddAttribute(18, "Style", "width: 100%");
                content.AddAttribute(19, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<RadzenStack>(20);
                    header.AddAttribute(21, "Orientation", Orientation.Vertical);
                    header.AddAttribute(22, "AlignItems", AlignItems.Start);
                    header.AddAttribute(23, "JustifyContent", JustifyContent.Normal);
                    header.AddAttribute(24, "Gap", "1rem");
                    header.AddAttribute(25, "Wrap", FlexWrap.NoWrap);
                    header.AddAttribute(26, "ChildContent", (RenderFragment)(titleStack =>
                    {
                        titleStack.OpenComponent<RadzenCard>(27);
                        titleStack.AddAttribute(28, "class", "rz-shadow-0 rz-border-radius-3 rz-p-0");
                        titleStack.AddAttribute(29, "Style", "background-color: blueviolet; width: 600px;");
                        titleStack.AddAttribute(30, "ChildContent", (RenderFragment)(titleCard =>
                        {
                            titleCard.OpenComponent<RadzenText>(31);
                            titleCard.AddAttribute(32, "TextStyle", TextStyle.H4);
                            titleCard.AddAttribute(33, "class", "rz-color-on-primary-light");
                            titleCard.AddAttribute(34, "Style", "text-align:center;");
                            titleCard.AddAttribute(35, "ChildContent", (RenderFragment)(titleText =>
                            {
                                // Inserted as raw markup rather than text, so the strong tags
                                // render as HTML instead of being escaped.
                                titleText.AddMarkupContent(36, "<strong>TITULO</strong>");
                            }));
                            titleCard.CloseComponent();
                        }));
                        titleStack.CloseComponent();
                    }));
                    header.CloseComponent();

                    // The logo sits beside the title stack in a horizontal header that uses
                    // SpaceBetween, which pushes it to the far edge; wrapping lets it drop below
                    // on narrow widths.
                    header.OpenComponent<RadzenImage>(37);
                    header.AddAttribute(38, "Path", "Images/cosmicLogo.png");
                    header.AddAttribute(39, "Style", "width: 5rem;");
                    header.CloseComponent();
                }));
                content.CloseComponent();

                content.OpenComponent<RadzenStack>(40);
                content.AddAttribute(41, "Orientation", Orientation.Horizontal);
                content.AddAttribute(42, "AlignItems", AlignItems.Center);
                content.AddAttribute(43, "JustifyContent", JustifyContent.SpaceBetween);
                content.AddAttribute(44, "Gap", "1rem");
                content.AddAttribute(45, "Wrap", FlexWrap.Wrap);
                content.AddAttribute(46, "Style", "width: 100%");
                content.AddAttribute(47, "ChildContent", (RenderFragment)(body =>
                {
                    // The body card is given no ChildContent, so it renders as an empty padded
                    // card below the header.
                    body.OpenComponent<RadzenCard>(48);
                    body.AddAttribute(49, "Style", "width:100%");
                    body.AddAttribute(50, "Variant", Variant.Filled);
                    body.AddAttribute(51, "Class", "rz-shadow-7 rz-border-radius-3 rz-p-12");
                    body.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
