/*
 * Builds the login page in code as a Radzen card with a logo column and a form column, and binds
 * the user and password inputs to a login DTO held in a field. A valid submit sends the
 * credentials to the login service. On a success status the handler deserializes the user, stores
 * it and the token's expiry (converted to local time) in local storage, shows a welcome
 * notification and navigates to the root. Handlers change busy, alert and password-visibility
 * fields and then request a re-render, because the render tree reads those fields on every pass.
 */
using ControlRH.Client.Services;
using ControlRH.Shared.LoginDtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;
using Radzen;
using Radzen.Blazor;
using ControlRH.Client.Shared;
using Blazored.LocalStorage;
using ControlRH.Shared.Tools;
using System.IdentityModel.Tokens.Jwt;
using System.Linq.Expressions;
using System.Security.Claims;

namespace ControlRH.Client.Pages.LogIn
{
    /// <summary>
    /// The page uses EmptyLayout in place of any default layout and is routed at /Login.
    /// </summary>
    [Layout(typeof(EmptyLayout))]
    [Route("/Login")]
    public class Login : ComponentBase
    {
        /// <summary>
        /// These services are injected before OnInitializedAsync runs, so every lifecycle method
        /// and handler below can use them.
        /// </summary>
        [Inject] NavigationManager NavManager { get; set; }
        [Inject] private NotificationService NotificationService { get; set; }
        [Inject] private IServiceLogin _ServiceLogin { set; get; }
        [Inject] private ILocalStorageService localStorage { set; get; }
        [Inject] private TooltipService _TooltipService { set; get; }
        /// <summary>
        /// Holds the form model. The template form's Data and all three inputs read from this
        /// instance, so replacing it in ClearUser empties both fields on the next render.
        /// </summary>
        private UsrLoginDto _UsrLogin = new UsrLoginDto();
        /// <summary>
        /// Set only after a success response, from the response's Data payload; its Token and
        /// usuario.Alias are read right after it is stored.
        /// </summary>
        public UsuarioPODto Usr { set; get; }
        /// <summary>
        /// True shows the masked RadzenPassword and hides the plain RadzenTextBox. It also chooses
        /// the toggle icon and gates the focus move in OnUsrChange.
        /// </summary>
        bool hidePassword = true;
        /// <summary>
        /// Both input references are filled by component reference capture during rendering, so
        /// they are null until the first render has completed.
        /// </summary>
        private RadzenTextBox TxtBoxUsuario;
        private RadzenPassword TxtBoxPss;
        /// <summary>
        /// Passed as Popup to both required validators and not changed anywhere here, so validation
        /// messages render inline.
        /// </summary>
        bool showPopup = false;
        //Para mostrar las alertas
        bool showAlert = false;
        /// <summary>
        /// Keeps its default enum value until a submit sets it; the alert is hidden until showAlert
        /// turns true, so that default is never shown.
        /// </summary>
        AlertStyle alertStyle;
        private string AlertMssg;

        /// <summary>
        /// Bound to the submit button's IsBusy. It is set true before the service call and reset on
        /// the success, failure-status and exception paths.
        /// </summary>
        bool isBussyBttnLogin = false;
        //Para almacenar la fecha de vencimiento de la sesion;
        DateTime SessionExpDateTime = new DateTime();

        /// <summary>
        /// Removes the stored user and expiry each time the page initializes, so values from an
        /// earlier session are gone before a new login writes the same keys.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await localStorage.RemoveItemAsync("Usr");
            await localStorage.RemoveItemAsync("SessionExpDateTime");
        }
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // When you want to focus a component, call FocusAsync
            if (firstRender)
            {
                // Runs only on the first render, after TxtBoxUsuario has been captured; later
                // renders leave focus wherever the user put it.
                await TxtBoxUsuario.FocusAsync();
            }
        }

        /// <summary>
        /// The template form calls this Submit handler only after both required validators pass.
        /// </summary>
        private async void ValidLoginForm(UsrLoginDto _usrLogin)
        {
            isBussyBttnLogin = true;
            // Re-renders so the busy spinner shows before the handler awaits the network call.
            await InvokeAsync(StateHasChanged);
            try
            {
                Response responseDto = null;
                // The HTTP status alone chooses between the two branches below; the body is read
                // only on success.
                HttpResponseMessage response = await _ServiceLogin.LogIn(_usrLogin.userValue, _usrLogin.passwordValue);
                if (response.IsSuccessStatusCode)
                {
                    alertStyle = AlertStyle.Success;
                    AlertMssg = "Acceso Concedido";
                    showAlert = true;
                    isBussyBttnLogin = false;
                    // The success alert renders here, before the body is parsed, so it stays
                    // visible even if a later step throws into the catch.
                    await InvokeAsync(StateHasChanged);
                    var content = await response.Content.ReadAsStringAsync();
                    responseDto = JsonConvert.DeserializeObject<Response>(content);
                    // Data is turned back into text with ToString and parsed a second time, so its
                    // string form must be JSON for UsuarioPODto. A null Data throws here and is
                    // handled by the catch.
                    Usr = JsonConvert.DeserializeObject<UsuarioPODto>(responseDto.Data.ToString());
                    //Respaldamos en el localstorage
                    await localStorage.SetItemAsync<UsuarioPODto>("Usr", Usr);

                    //Para validar la fecha de vencimieto del token.
                    var handler = new JwtSecurityTokenHandler();
                    // ReadToken only parses the token to reach its claims. A token that cannot be
                    // read as a JWT ends in the catch block, after the user has already been
                    // stored.
                    var jwtSecurityToken = handler.ReadToken(Usr.Token) as JwtSecurityToken;
                    //Convert Int to Datetime
                    DateTime dateTimeUTC = new DateTime();
                    DateTime dateTimeInv = new DateTime();
                    // The exp claim holds seconds since the Unix epoch; for example, a value 3600
                    // greater than the current epoch seconds gives a time one hour ahead. First
                    // throws if the claim is absent and long.Parse throws if it is not an integer;
                    // both go to the catch.
                    dateTimeUTC = DateTimeOffset.FromUnixTimeSeconds(long.Parse(jwtSecurityToken.Claims.First(c => c.Type == "exp").Value)).UtcDateTime;
                    TimeZoneInfo LocalZone = TimeZoneInfo.Local;

                    // Converts the UTC instant to the local zone of the running process; with a
                    // UTC-6 zone, 18:00 UTC becomes 12:00.
                    dateTimeInv = TimeZoneInfo.ConvertTimeFromUtc(dateTimeUTC, LocalZone);
                    SessionExpDateTime = dateTimeInv;
                    // Stored under the same key that OnInitializedAsync removes, so the value
                    // lives only from this login until the next visit to this page.
                    await localStorage.SetItemAsync<DateTime>("SessionExpDateTime", SessionExpDateTime);

                    // Detail upper-cases only the first character of the alias, so "admin" shows
                    // as "Admin". An empty alias throws on [0] and reaches the catch after both
                    // storage writes.
                    NotificationService.Notify(new NotificationMessage
                    {
                        Severity = NotificationSeverity.Success,
                        Summary = "Bienvenido",
                        Detail = char.ToUpper(Usr.usuario.Alias[0]) + Usr.usuario.Alias.Substring(1),
                    });

                    // forceLoad is false, so routing stays client-side and the page is not
                    // reloaded from the server.
                    NavManager.NavigateTo("/", false);
                }
                else
                {
                    // Every non-success status, whatever its cause, produces this same Danger
                    // alert; the busy flag is cleared in the same step.
                    alertStyle = AlertStyle.Danger;
                    AlertMssg = "Usuario no encontrado";
                    showAlert = true;
                    isBussyBttnLogin = false;
                    await InvokeAsync(StateHasChanged);
                }


            }
            catch (Exception ex)
            {
                // Shows the exception's Source in the summary and its message as detail, then
                // clears the busy state so the button can be pressed again.
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error: " + ex.Source, Detail = ex.Message });
                isBussyBttnLogin = false;
                await InvokeAsync(StateHasChanged);
                return;
            }

        }
        /// <summary>
        /// The template form raises this when a required validator fails. It shows one generic
        /// notification, while each validator shows its own field text.
        /// </summary>
        void OnInvalidLoginForm(FormInvalidSubmitEventArgs args)
        {
            NotificationService.Notify(new NotificationMessage
            {
                Severity = NotificationSeverity.Error,
                Summary = "Campos incompletos",
                Detail = ""
            });
        }
        /// <summary>
        /// The comparison with "" is on object references, so it relies on the string literal being
        /// the same instance as the value; a null value also passes and moves focus to the password
        /// box. The masked box is focused only while it is the one shown.
        /// </summary>
        private async void OnUsrChange(object args)
        {
            if (args != "" && hidePassword)
                await TxtBoxPss.FocusAsync();

        }
        private void ClearUser()
        {
            // A new DTO also clears the password, because both password inputs bind to this
            // object's passwordValue.
            _UsrLogin = new UsrLoginDto();
        }

        /// <summary>
        /// The tooltip text is passed separately from the options even though it comes from
        /// options.Text, so each caller sets the text only inside TooltipOptions.
        /// </summary>
        private void ShowTooltip(ElementReference elementReference, TooltipOptions options) => _TooltipService.Open(elementReference, options.Text, options);

        void TogglePassword()
        {
            // Swaps which password input is visible. Both bind to passwordValue, so typed text
            // carries over between them.
            hidePassword = !hidePassword;
        }

        /// <summary>
        /// Shared by every tooltip on the page.
        /// </summary>
        private const string TooltipStyle = "background: rgb(255, 181, 153); color: rgb(0,0,0)";

        /// <summary>
        /// Each sequence number is a fixed literal at its call site and never depends on runtime
        /// state, which Blazor's render diffing relies on. Any new element needs its own unchanging
        /// number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "LogIn")));
            builder.CloseComponent();

            builder.OpenElement(3, "main");
            builder.OpenElement(4, "div");
            // Lowercase "class" is used on the inputs, while this div and the Radzen row use
            // "Class".
            builder.AddAttribute(5, "Class", "puff-in-center rz-p-0 rz-p-md-12");
            builder.OpenComponent<RadzenRow>(6);
            builder.AddAttribute(7, "Gap", "0");
            builder.AddAttribute(8, "Class", "rz-my-12 rz-mx-auto rz-border-radius-5 rz-shadow-10");
            builder.AddAttribute(9, "Style", "width: 100%; max-width: 777px; overflow: hidden; background-color: white;");
            // The row's child content holds two columns, the logo and the form, each wrapped in a
            // RadzenCard.
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(row =>
            {
                //Columna del logo
                row.OpenComponent<RadzenColumn>(11);
                // Size 12 gives full width on small screens. From medium width SizeMD splits the
                // row 5 to 7, which together fill all 12 grid columns.
                row.AddAttribute(12, "Size", 12);
                row.AddAttribute(13, "SizeMD", 5);
                row.AddAttribute(14, "Style", "background-color: white");
                row.AddAttribute(15, "ChildContent", (RenderFragment)(logoColumn =>
                {
                    logoColumn.OpenComponent<RadzenCard>(16);
                    logoColumn.AddAttribute(17, "Class", "rz-shadow-0 rz-border-radius-0 rz-text-align-center rz-p-1");
                    logoColumn.AddAttribute(18, "ChildContent", (RenderFragment)(logoCard =>
                    {
                        logoCard.OpenComponent<RadzenImage>(19);
                        logoCard.AddAttribute(20, "Path", "Images/logo_csm2.png");
                        logoCard.AddAttribute(21, "Style", "width: 15rem;");
                        logoCard.CloseComponent();
                    }));
                    logoColumn.CloseComponent();
                }));
                row.CloseComponent();

                //Columna del formulario
                row.OpenComponent<RadzenColumn>(22);
                // This is the 7 side of the 5 to 7 split with the logo column.
                row.AddAttribute(23, "Size", 12);
                row.AddAttribute(24, "SizeMD", 7);
                row.AddAttribute(25, "ChildContent", (RenderFragment)(formColumn =>
                {
                    formColumn.OpenComponent<RadzenCard>(26);
                    formColumn.AddAttribute(27, "Class", "puff-in-center rz-shadow-0 rz-border-radius-0 rz-p-5");
                    formColumn.AddAttribute(28, "JustifyContent", "Center");
                    formColumn.AddAttribute(29, "ChildContent", (RenderFragment)(formCard =>
                    {
                        formCard.OpenComponent<RadzenText>(30);
                        formCard.AddAttribute(31, "TextStyle", TextStyle.H5);
                        formCard.AddAttribute(32, "TagName", TagName.H2);
                        formCard.AddAttribute(33, "TextAlign", TextAlign.Center);
                        formCard.AddAttribute(34, "Class", "rz-border-radius");
                        formCard.AddAttribute(35, "Style", "background: rgb(244, 67, 54); color: rgb(255,255,255)");
                        formCard.AddAttribute(36, "ChildContent", (RenderFragment)(title => title.AddContent(37, "ControlRH")));
                        formCard.CloseComponent();

                        // Depending on the result of the required validators, RadzenTemplateForm
                        // raises either Submit with the bound DTO or InvalidSubmit.
                        formCard.OpenComponent<RadzenTemplateForm<UsrLoginDto>>(38);
                        formCard.AddAttribute(39, "Data", _UsrLogin);
                        formCard.AddAttribute(40, "Submit", EventCallback.Factory.Create<UsrLoginDto>(this, ValidLoginForm));
                        formCard.AddAttribute(41, "InvalidSubmit", EventCallback.Factory.Create<FormInvalidSubmitEventArgs>(this, OnInvalidLoginForm));
                        formCard.AddAttribute(42, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                        {
                            form.OpenComponent<RadzenFieldset>(43);
                            form.AddAttribute(44, "Text", "");
                            form.AddAttribute(45, "ChildContent", (RenderFragment)(fieldset =>
                            {
                                // The fieldset's Text is empty, so this break provides the top
                                // spacing.
                                fieldset.AddMarkupContent(46, "<br>");

                                //Campo usuario
                                fieldset.OpenElement(47, "div");
                                fieldset.AddAttribute(48, "class", "row mb-3");
                                fieldset.OpenComponent<RadzenFormField>(49);
                                fieldset.AddAttribute(50, "Text", "Usuario");
                                fieldset.AddAttribute(51, "MouseEnter", EventCallback.Factory.Create<ElementReference>(this, args =>
                                    ShowTooltip(args, new TooltipOptions { Text = "Campo Usuario", Style = TooltipStyle, Position = TooltipPosition.Top })));
                                fieldset.AddAttribute(52, "Variant", Variant.Outlined);
                                fieldset.AddAttribute(53, "Start", (RenderFragment)(start =>
                                {
                                    start.OpenComponent<RadzenIcon>(54);
                                    start.AddAttribute(55, "Icon", "account_circle");
                                    start.CloseComponent();
                                }));
                                fieldset.AddAttribute(56, "ChildContent", (RenderFragment)(field =>
                                {
                                    field.OpenComponent<RadzenTextBox>(57);
                                    // The validator at attribute 67 finds this input through the
                                    // Name "Usuario".
                                    field.AddAttribute(58, "Name", "Usuario");
                                    // Change is separate from ValueChanged; it hands the committed
                                    // text to OnUsrChange, which may move focus to the password
                                    // box.
                                    field.AddAttribute(59, "Change", EventCallback.Factory.Create<string>(this, args => OnUsrChange(args)));
                                    field.AddAttribute(60, "class", "w-100");
                                    field.AddAttribute(61, "Value", _UsrLogin.userValue);
                                    field.AddAttribute(62, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _UsrLogin.userValue = value));
                                    field.AddAttribute(63, "ValueExpression", (Expression<Func<string>>)(() => _UsrLogin.userValue));
                                    // Captures this input into TxtBoxUsuario so OnAfterRenderAsync
                                    // can focus it.
                                    field.AddComponentReferenceCapture(64, component => TxtBoxUsuario = (RadzenTextBox)component);
                                    field.CloseComponent();
                                    field.AddMarkupContent(65, "<br>");
                                    field.OpenComponent<RadzenRequiredValidator>(66);
                                    // The validator points at the input named "Usuario"; its
                                    // message says an employee number is required.
                                    field.AddAttribute(67, "Component", "Usuario");
                                    field.AddAttribute(68, "Text", "No. Empleado requerido");
                                    field.AddAttribute(69, "Popup", showPopup);
                                    field.AddAttribute(70, "Style", "position: relative");
                                    field.CloseComponent();
                                }));
                                fieldset.AddAttribute(71, "End", (RenderFragment)(end =>
                                {
                                    // Clears both fields through ClearUser by replacing the whole
                                    // model.
                                    end.OpenComponent<RadzenButton>(72);
                                    end.AddAttribute(73, "Icon", "clear");
                                    end.AddAttribute(74, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, ClearUser));
                                    end.AddAttribute(75, "Variant", Variant.Text);
                                    end.AddAttribute(76, "MouseEnter", EventCallback.Factory.Create<ElementReference>(this, args =>
                                        ShowTooltip(args, new TooltipOptions { Text = "Limpiar Campos", Style = TooltipStyle, Position = TooltipPosition.Bottom })));
                                    end.AddAttribute(77, "Size", ButtonSize.Small);
                                    end.CloseComponent();
                                }));
                                fieldset.CloseComponent();
                                fieldset.CloseElement();

                                //Campo contraseña
                                fieldset.OpenElement(78, "div");
                                fieldset.AddAttribute(79, "class", "row mb-3");
                                fieldset.OpenComponent<RadzenFormField>(80);
                                fieldset.AddAttribute(81, "Text", "Contraseña");
                                fieldset.AddAttribute(82, "MouseEnter", EventCallback.Factory.Create<ElementReference>(this, args =>
                                    ShowTooltip(args, new TooltipOptions { Text = "Campo Contraseña", Style = TooltipStyle, Position = TooltipPosition.Top })));
                                fieldset.AddAttribute(83, "Variant", Variant.Outlined);
                                fieldset.AddAttribute(84, "Start", (RenderFragment)(start =>
                                {
                                    start.OpenComponent<RadzenIcon>(85);
                                    start.AddAttribute(86, "Icon", "password");
                                    start.CloseComponent();
                                }));
                                fieldset.AddAttribute(87, "ChildContent", (RenderFragment)(field =>
                                {
                                    // This plain box has no Name, so the validator at attribute
                                    // 104 targets only the RadzenPassword named "Password".
                                    field.OpenComponent<RadzenTextBox>(88);
                                    // Only one of the two password inputs is visible at a time,
                                    // and Visible is the inverse of hidePassword; hidePassword
                                    // true therefore shows the masked box.
                                    field.AddAttribute(89, "Visible", !hidePassword);
                                    field.AddAttribute(90, "class", "w-100");
                                    field.AddAttribute(91, "Value", _UsrLogin.passwordValue);
                                    field.AddAttribute(92, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _UsrLogin.passwordValue = value));
                                    field.AddAttribute(93, "ValueExpression", (Expression<Func<string>>)(() => _UsrLogin.passwordValue));
                                    field.CloseComponent();
                                    field.OpenComponent<RadzenPassword>(94);
                                    field.AddAttribute(95, "Name", "Password");
                                    field.AddAttribute(96, "Visible", hidePassword);
                                    field.AddAttribute(97, "class", "w-100");
                                    field.AddAttribute(98, "Value", _UsrLogin.passwordValue);
                                    field.AddAttribute(99, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _UsrLogin.passwordValue = value));
                                    field.AddAttribute(100, "ValueExpression", (Expression<Func<string>>)(() => _UsrLogin.passwordValue));
                                    // Only the masked input is captured, and OnUsrChange focuses
                                    // it only while hidePassword keeps it visible.
                                    field.AddComponentReferenceCapture(101, component => TxtBoxPss = (RadzenPassword)component);
                                    field.CloseComponent();
                                    field.AddMarkupContent(102, "<br>");
                                    field.OpenComponent<RadzenRequiredValidator>(103);
                                    field.AddAttribute(104, "Component", "Password");
                                    field.AddAttribute(105, "Text", "Contraseña requerida");
                                    field.AddAttribute(106, "Popup", showPopup);
                                    field.AddAttribute(107, "Style", "position: sticky");
                                    field.CloseComponent();
                                }));
                                fieldset.AddAttribute(108, "End", (RenderFragment)(end =>
                                {
                                    end.OpenComponent<RadzenButton>(109);
                                    // The icon follows hidePassword: "visibility" while the text
                                    // is masked and "visibility_off" while it is shown.
                                    end.AddAttribute(110, "Icon", hidePassword ? "visibility" : "visibility_off");
                                    end.AddAttribute(111, "MouseEnter", EventCallback.Factory.Create<ElementReference>(this, args =>
                                        ShowTooltip(args, new TooltipOptions { Text = "Mostrar contraseña", Style = TooltipStyle, Position = TooltipPosition.Bottom })));
                                    // The toggle only flips the flag; the next render swaps which
                                    // password input is visible.
                                    end.AddAttribute(112, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, TogglePassword));
                                    end.AddAttribute(113, "Variant", Variant.Text);
                                    end.AddAttribute(114, "Size", ButtonSize.Small);
                                    end.CloseComponent();
                                }));
                                fieldset.CloseComponent();
                                fieldset.CloseElement();

                                //Boton de entrada
                                fieldset.OpenElement(115, "div");
                                fieldset.AddAttribute(116, "class", "row mb-3");
                                fieldset.OpenComponent<RadzenButton>(117);
                                fieldset.AddAttribute(118, "Variant", Variant.Flat);
                                fieldset.AddAttribute(119, "MouseEnter", EventCallback.Factory.Create<ElementReference>(this, args =>
                                    ShowTooltip(args, new TooltipOptions { Text = "Entrar", Style = TooltipStyle, Position = TooltipPosition.Top })));
                                // As a Submit button it triggers the template form's validation,
                                // which then raises Submit or InvalidSubmit.
                                fieldset.AddAttribute(120, "ButtonType", ButtonType.Submit);
                                fieldset.AddAttribute(121, "Text", "Entrar");
                                // Shows a busy state while ValidLoginForm is running; the flag is
                                // reset on every exit path.
                                fieldset.AddAttribute(122, "IsBusy", isBussyBttnLogin);
                                fieldset.AddAttribute(123, "ButtonStyle", ButtonStyle.Success);
                                fieldset.CloseComponent();
                                fieldset.CloseElement();
                            }));
                            form.CloseComponent();

                            // The alert sits inside the form after the fieldset and appears once a
                            // submit sets showAlert. With AllowClose false it stays until the page
                            // is left.
                            form.OpenComponent<RadzenAlert>(124);
                            form.AddAttribute(125, "Variant", Variant.Filled);
                            form.AddAttribute(126, "AlertStyle", alertStyle);
                            form.AddAttribute(127, "Size", AlertSize.Medium);
                            form.AddAttribute(128, "AllowClose", false);
                            form.AddAttribute(129, "Visible", showAlert);
                            // The text comes from AlertMssg, which is set alongside alertStyle in
                            // each branch of the submit handler.
                            form.AddAttribute(130, "ChildContent", (RenderFragment)(alert => alert.AddContent(131, AlertMssg)));
                            form.CloseComponent();
                        }));
                        formCard.CloseComponent();
                    }));
                    formColumn.CloseComponent();
                }));
                row.CloseComponent();
            }));
            // These close the RadzenRow, the inner div and the main element, in reverse order of
            // opening.
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

    }
}
