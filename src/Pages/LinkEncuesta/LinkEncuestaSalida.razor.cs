/*
 * Blazor page where a signed-in user looks up an employee's termination record by employee number
 * and creates or renews an exit-survey link for it. On startup it reads the user JSON stored under
 * "Usr" in local storage, or sends the browser to the login page. If the route carries an employee
 * number, it runs the same lookup that the Buscar button runs: it fetches the termination record,
 * then any link already stored for it. The fields DatosBajaDto, LinkDto, datos and mensajeBoton
 * carry that result into a render tree built by hand. The link button calls GeneraLink, which
 * makes a random token, sends the DTO to the service with the user's token and shows the link and
 * expiry date that come back.
 */
using System.Security.Cryptography;
using System.Text;
using Blazored.LocalStorage;

using ControlRH.Client.Services;
using ControlRH.Shared.Dto;
using ControlRH.Shared.LoginDtos;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

using Newtonsoft.Json;
using Radzen;

using System.Collections.Immutable;
using System.Linq.Expressions;
using System.Net.Http.Json;
using Radzen.Blazor;

namespace ControlRH.Client.Pages.LinkEncuesta
{
    [Layout(typeof(ControlRH.Client.Shared.NewMainLayout))]
    [Route("/LinkEncuestaSalida")]
    [Route("/LinkEncuestaSalida/{numEmpleado}")]
    public class LinkEncuestaSalida : ComponentBase
    {
        /// <summary>
        /// Bound to the route segment at first, then overwritten by the search text box through its
        /// ValueChanged callback, so each search uses whatever is currently typed.
        /// </summary>
        [Parameter]
        public string? numEmpleado { get; set; }

        private System.Timers.Timer sessionTimer;
        private DateTime SessionExpDateTime = new DateTime();

        [Inject] private NotificationService NotificationService { get; set; }
        [Inject] private DialogService DialogService { get; set; }
        [Inject] NavigationManager NavManager { get; set; }
        [Inject] private ILocalStorageService localStorage { get; set; }
        [Inject] private IServiceEncuestaSalida serviceEncuestaSalida { get; set; }

        /// <summary>
        /// Holds the link shown on the page and is the object GeneraLink fills and sends; it is
        /// replaced by a fresh DTO whenever the lookup finds no usable link.
        /// </summary>
        private LinkEncuestaSalidumDto LinkDto = new LinkEncuestaSalidumDto();
        /// <summary>
        /// Termination record found by the last search; RenderDatosBaja reads all its displayed
        /// fields from here.
        /// </summary>
        private FormatoBajaSmallDto DatosBajaDto = new FormatoBajaSmallDto();

        /// <summary>
        /// Deserialized signed-in user whose Token is passed to every service call; while it is
        /// null, BuildRenderTree draws only the loader.
        /// </summary>
        private UsuarioPODto Usr;
        private BadgeStyle estilocolorBaja = BadgeStyle.Success;

        /// <summary>
        /// Gates the termination-details card in RenderBusqueda: it is true only after a record
        /// with a positive id is found and its link is not marked as used.
        /// </summary>
        private bool datos = false;

        /// <summary>
        /// Caption of the link button: "Actualizar Link" when a stored link was found, "Generar
        /// Link" otherwise.
        /// </summary>
        string mensajeBoton = "Generar Link";

        protected async override Task OnInitializedAsync()
        {
            try
            {

                // Opens the loader dialog, which the finally block closes whether reading the
                // stored user worked or not.
                ShowBusyDialog();
                var Usuario = await localStorage.GetItemAsync<string>("Usr");

                if (Usuario != null)
                {
                    // A value that is present but is not valid user JSON makes DeserializeObject
                    // throw, and the catch below treats that like a missing user.
                    Usr = JsonConvert.DeserializeObject<UsuarioPODto>(Usuario);
                }
                else
                {
                    NavManager.NavigateTo("/Login", forceLoad: false);

                }

            }
            catch
            {
                NavManager.NavigateTo("/Login", forceLoad: false);
            }
            finally
            {
                DialogService.Close();
            }

            // Same steps as BtnBuscarEmpleado, run here so a link opened with an employee number
            // lands straight on the result.
            if (numEmpleado != null)
            {
                try
                {
                    datos = false;
                    // A non-numeric value makes int.Parse throw; that is caught together with
                    // service errors, which clears both DTOs and shows the message for 10 seconds.
                    DatosBajaDto = await serviceEncuestaSalida.BuscarEmpleado(int.Parse(numEmpleado), Usr.Token);
                }
                catch (Exception e)
                {
                    LinkDto = new LinkEncuestaSalidumDto();
                    DatosBajaDto = new FormatoBajaSmallDto();
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = $"Error:", Detail = e.Message, Duration = 10000 });
                }
                // Only a record with a positive id leads to showing the details card and looking
                // for its link.
                if (DatosBajaDto.IdFormatoBaja > 0)
                {
                    datos = true;
                    try
                    {
                        mensajeBoton = "Actualizar Link";
                        LinkDto = await serviceEncuestaSalida.BuscaLink(DatosBajaDto.IdFormatoBaja, Usr.Token);
                        // A link already used means the survey was completed, so the card is
                        // hidden and LinkDto is emptied; this page cannot reissue it, and a new
                        // termination record is needed.
                        if (LinkDto.Usado == true)
                        {
                            datos = false;
                            string message = "El link asociado a esa baja ya fue procesado el día " + LinkDto.FechaUso + ", se necesita una nueva baja";
                            LinkDto = new LinkEncuestaSalidumDto();
                            NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = $"Error:", Detail = message, Duration = TimeSpan.FromSeconds(10).TotalMilliseconds });
                        }
                        else
                        {
                            // For an unused link, LinkDto keeps what the service returned, so a
                            // later GeneraLink overwrites its link, token and dates instead of
                            // starting from an empty DTO.
                            NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Info, Summary = $"Aviso:", Detail = "Se puede generar un nuevo link con el botón de actualizar", Duration = TimeSpan.FromSeconds(10).TotalMilliseconds });
                        }

                    }
                    catch (Exception e)
                    {
                        // A failed link lookup is treated as "no link yet": the caption reverts
                        // and the new DTO carries only the termination id, so GeneraLink can tie
                        // the new link to that record.
                        mensajeBoton = "Generar Link";
                        LinkDto = new LinkEncuestaSalidumDto();
                        LinkDto.IdSolicitudBaja = DatosBajaDto.IdFormatoBaja;

                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Info, Summary = $"Aviso:", Detail = e.Message, Duration = TimeSpan.FromSeconds(10).TotalMilliseconds });
                    }

                }
            }

        }

        private async Task ShowBusyDialog()
        {
            // Loader in an untitled dialog that Esc cannot close, so it stays until code calls
            // DialogService.Close.
            await DialogService.OpenAsync<Components.Loader>("", null, new DialogOptions()
            {
                ShowTitle = false,
                Style = "min-height:auto;min-width:auto;width:auto",
                CloseDialogOnEsc = false
            });
        }

        /// <summary>
        /// Click handler for Buscar; it repeats the startup lookup with the current text box value,
        /// and because the callback was created with this component as receiver, the page
        /// re-renders once it finishes.
        /// </summary>
        public async Task BtnBuscarEmpleado()
        {
            try
            {
                datos = false;
                DatosBajaDto = await serviceEncuestaSalida.BuscarEmpleado(int.Parse(numEmpleado), Usr.Token);
            }
            catch (Exception ex)
            {
                LinkDto = new LinkEncuestaSalidumDto();
                DatosBajaDto = new FormatoBajaSmallDto();
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = $"Error:", Detail = ex.Message, Duration = 10000 });
            }
            if (DatosBajaDto.IdFormatoBaja > 0)
            {
                datos = true;
                try
                {
                    mensajeBoton = "Actualizar Link";
                    LinkDto = await serviceEncuestaSalida.BuscaLink(DatosBajaDto.IdFormatoBaja, Usr.Token);
                    if (LinkDto.Usado == true)
                    {
                        datos = false;
                        string message = "El link asociado a esa baja ya fue procesado el día " + LinkDto.FechaUso + ", se necesita una nueva baja";
                        LinkDto = new LinkEncuestaSalidumDto();
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = $"Error:", Detail = message, Duration = TimeSpan.FromSeconds(10).TotalMilliseconds });
                    }
                    else
                    {
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Info, Summary = $"Aviso:", Detail = "Se puede generar un nuevo link con el botón de actualizar", Duration = TimeSpan.FromSeconds(10).TotalMilliseconds });
                    }

                }
                catch (Exception ex)
                {
                    mensajeBoton = "Generar Link";
                    LinkDto = new LinkEncuestaSalidumDto();
                    LinkDto.IdSolicitudBaja = DatosBajaDto.IdFormatoBaja;

                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Info, Summary = $"Aviso:", Detail = ex.Message, Duration = TimeSpan.FromSeconds(10).TotalMilliseconds });
                }

            }
        }

        /// <summary>
        /// Clears the found record, hides the details card and returns to the link grid page.
        /// </summary>
        public async Task BtnCancelar()
        {
            DatosBajaDto = new FormatoBajaSmallDto();
            datos = false;
            NavManager.NavigateTo("/GridLinkEncuestaSalida", forceLoad: false);
        }

        /// <summary>
        /// Builds a fresh token and link, stamps creation and expiry times, then stores it through
        /// the service; LinkDto is replaced with the service's result only when the call succeeds,
        /// and on failure the local values stay on screen with a warning.
        /// </summary>
        public async Task GeneraLink()
        {
            // Thirty-two bytes from the cryptographic generator become the token.
            var tokenBytes = RandomNumberGenerator.GetBytes(32);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < tokenBytes.Length; i++)
            {
                // "x2" gives two lowercase hex digits per byte, with a leading zero where needed
                // (byte 10 gives "0a"), so the token is always 64 characters long.
                sb.Append(tokenBytes[i].ToString("x2"));
            }


            // The link is the app's base address plus "EncuestaSalida/" plus the hex token, which
            // is the same string stored in Token on the next line.
            LinkDto.Link = NavManager.BaseUri + "EncuestaSalida/" + sb;

            LinkDto.Token = sb.ToString(); ;
            LinkDto.FechaCreacion = DateTime.Now;
            // Expiry is the creation moment plus 20 days, at the same time of day.
            LinkDto.FechaVigencia = DateTime.Now.AddDays(20);
            try
            {
                LinkDto = await serviceEncuestaSalida.InsertaLink(LinkDto, Usr.Token);
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Success, Summary = $"Ok:", Detail = "El link se generó con éxito, copie el link para enviar al ex-colaborador", Duration = 10000 });
            }
            catch (Exception e)
            {
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Warning, Summary = $"Aviso:", Detail = e.Message, Duration = 10000 });
            }
        }

        /// <summary>
        /// Builds the page by hand: the page title always, then the loader until Usr is set, and
        /// afterwards a vertical stack with the header and the search card.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<title>Encuesta de Salida</title>");
            // On first render OnInitializedAsync has usually not finished yet, so the loader is
            // shown; the render after initialization draws the full page once Usr is set.
            if (Usr == null)
            {
                builder.OpenElement(1, "div");
                builder.AddAttribute(2, "class", "rz-p-4");
                builder.OpenComponent<Components.Loader>(3);
                builder.CloseComponent();
                builder.CloseElement();
                return;
            }

            builder.OpenComponent<RadzenStack>(4);
            builder.AddAttribute(5, "Orientation", Orientation.Vertical);
            builder.AddAttribute(6, "AlignItems", AlignItems.Center);
            builder.AddAttribute(7, "JustifyContent", JustifyContent.Normal);
            builder.AddAttribute(8, "Gap", "1rem");
            builder.AddAttribute(9, "Wrap", FlexWrap.NoWrap);
            builder.AddAttribute(10, "Style", "width: 100%");
            // ChildContent is a RenderFragment, so the header and search sections are drawn with
            // the fragment's own builder, and their sequence numbers only need to be unique inside
            // that fragment.
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(pagina =>
            {
                RenderEncabezado(pagina);
                RenderBusqueda(pagina);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Header row with a title stack on the left and a logo image on the right, spread apart by
        /// SpaceBetween and allowed to wrap on narrow screens.
        /// </summary>
        private void RenderEncabezado(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenStack>(0);
            builder.AddAttribute(1, "Orientation", Orientation.Horizontal);
            builder.AddAttribute(2, "AlignItems", AlignItems.Center);
            builder.AddAttribute(3, "JustifyContent", JustifyContent.SpaceBetween);
            builder.AddAttribute(4, "Gap", "1rem");
            builder.AddAttribute(5, "Wrap", FlexWrap.Wrap);
            builder.AddAttribute(6, "Style", "width: 100%");
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(encabezado =>
            {
                encabezado.OpenComponent<RadzenStack>(8);
                encabezado.AddAttribute(9, "Orientation", Orientation.Vertical);
                encabezado.AddAttribute(10, "AlignItems", AlignItems.Start);
                encabezado.AddAttribute(11, "JustifyContent", JustifyContent.Normal);
                encabezado.AddAttribute(12, "Gap", "1rem");
                encabezado.AddAttribute(13, "Wrap", FlexWrap.NoWrap);
                encabezado.AddAttribute(14, "ChildContent", (RenderFragment)(titulos =>
                {
                    titulos.OpenComponent<RadzenText>(15);
                    titulos.AddAttribute(16, "TextStyle", TextStyle.H3);
                    titulos.AddAttribute(17, "class", "rz-text-wrap");
                    titulos.AddAttribute(18, "Style", "color: var(--rz-text-contrast-color)");
                    titulos.AddAttribute(19, "ChildContent", (RenderFragment)(texto => texto.AddMarkupContent(20, "<strong></strong>")));
                    titulos.CloseComponent();

                    titulos.OpenComponent<RadzenText>(21);
                    titulos.AddAttribute(22, "TextStyle", TextStyle.H5);
                    titulos.AddAttribute(23, "class", "rz-text-wrap rz-text-capitalize");
                    titulos.AddAttribute(24, "Style", "color: var(--rz-text-contrast-color)");
                    titulos.AddAttribute(25, "ChildContent", (RenderFragment)(texto => texto.AddMarkupContent(26, "<strong class=\"rz-text-capitalize\">Link encuesta de salida</strong>")));
                    titulos.CloseComponent();
                }));
                encabezado.CloseComponent();

                encabezado.OpenComponent<RadzenImage>(27);
                encabezado.AddAttribute(28, "Path", "Images/logoEmpresa.png");
                encabezado.AddAttribute(29, "Style", "width: 5rem;");
                encabezado.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Search card: the employee-number field, the Cancelar and Buscar buttons, and the
        /// termination-details card, which appears only while datos is true.
        /// </summary>
        private void RenderBusqueda(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenCard>(0);
            builder.AddAttribute(1, "Class", "rz-my-12 rz-mx-auto");
            builder.AddAttribute(2, "Style", "max-width: auto");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(tarjeta =>
            {
                tarjeta.OpenComponent<RadzenStack>(4);
                tarjeta.AddAttribute(5, "Orientation", Orientation.Horizontal);
                tarjeta.AddAttribute(6, "JustifyContent", JustifyContent.Start);
                tarjeta.AddAttribute(7, "Gap", "1rem");
                tarjeta.AddAttribute(8, "Class", "rz-p-6");
                tarjeta.AddAttribute(9, "ChildContent", (RenderFragment)(fila =>
                {
                    fila.OpenComponent<RadzenStack>(10);
                    fila.AddAttribute(11, "Gap", "0");
                    fila.AddAttribute(12, "ChildContent", (RenderFragment)(campo =>
                    {
                        campo.OpenComponent<RadzenFormField>(13);
                        campo.AddAttribute(14, "Text", "Número de Empleado");
                        campo.AddAttribute(15, "Variant", Variant.Text);
                        campo.AddAttribute(16, "Start", (RenderFragment)(_ => { }));
                        campo.AddAttribute(17, "ChildContent", (RenderFragment)(entrada =>
                        {
                            entrada.OpenComponent<RadzenTextBox>(18);
                            entrada.AddAttribute(19, "Placeholder", "Escriba el número del colaborador");
                            entrada.AddAttribute(20, "class", "w-1000");
                            entrada.AddAttribute(21, "Value", numEmpleado);
                            // ValueChanged and ValueExpression together give the same two-way
                            // binding as @bind-Value, writing each edit back into numEmpleado.
                            entrada.AddAttribute(22, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => numEmpleado = valor));
                            entrada.AddAttribute(23, "ValueExpression", (Expression<Func<string>>)(() => numEmpleado));
                            entrada.CloseComponent();
                        }));
                        campo.AddAttribute(24, "End", (RenderFragment)(_ => { }));
                        campo.CloseComponent();
                    }));
                    fila.CloseComponent();
                }));
                tarjeta.CloseComponent();

                tarjeta.OpenComponent<RadzenStack>(25);
                tarjeta.AddAttribute(26, "Orientation", Orientation.Horizontal);
                tarjeta.AddAttribute(27, "JustifyContent", JustifyContent.Start);
                tarjeta.AddAttribute(28, "Gap", "1rem");
                tarjeta.AddAttribute(29, "ChildContent", (RenderFragment)(botones =>
                {
                    botones.OpenComponent<RadzenButton>(30);
                    botones.AddAttribute(31, "class", "rz-border-radius-10 rz-shadow-10");
                    botones.AddAttribute(32, "Shade", Shade.Light);
                    botones.AddAttribute(33, "Text", "Cancelar");
                    botones.AddAttribute(34, "ButtonStyle", ButtonStyle.Danger);
                    // Both buttons use EventCallback with this component as receiver, so the
                    // component re-renders after the async handler completes and shows the new
                    // field values.
                    botones.AddAttribute(35, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, BtnCancelar));
                    botones.CloseComponent();

                    botones.OpenComponent<RadzenButton>(36);
                    botones.AddAttribute(37, "class", "rz-border-radius-10 rz-shadow-10");
                    botones.AddAttribute(38, "Shade", Shade.Light);
                    botones.AddAttribute(39, "Text", "Buscar");
                    botones.AddAttribute(40, "ButtonStyle", ButtonStyle.Dark);
                    botones.AddAttribute(41, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, BtnBuscarEmpleado));
                    botones.CloseComponent();
                }));
                tarjeta.CloseComponent();

                tarjeta.AddMarkupContent(42, "<br>");

                // Checked on every render, so setting datos to false in a handler removes the card
                // on the next render.
                if (datos)
                {
                    tarjeta.OpenComponent<RadzenStack>(43);
                    tarjeta.AddAttribute(44, "Orientation", Orientation.Horizontal);
                    tarjeta.AddAttribute(45, "JustifyContent", JustifyContent.End);
                    tarjeta.AddAttribute(46, "Gap", "1rem");
                    tarjeta.AddAttribute(47, "ChildContent", (RenderFragment)(contenedor =>
                    {
                        contenedor.OpenComponent<RadzenCard>(48);
                        contenedor.AddAttribute(49, "Style", "width: 100%; background-color:aliceblue");
                        contenedor.AddAttribute(50, "Variant", Variant.Filled);
                        contenedor.AddAttribute(51, "Class", "rz-my-12 rz-mx-auto");
                        contenedor.AddAttribute(52, "ChildContent", (RenderFragment)RenderDatosBaja);
                        contenedor.CloseComponent();
                    }));
                    tarjeta.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Draws the termination details as four rows: unit, name, position and request date;
        /// termination type and reason; the justification text; and the link button with the
        /// current link and its expiry.
        /// </summary>
        private void RenderDatosBaja(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            // Null text fields fall back to an empty string, so each badge still renders before
            // any record is loaded.
            RenderCampo(builder, 2, "col-sm-3 text-center", "Unidad:", BadgeStyle.Dark, DatosBajaDto.Unidad ?? "", null);
            RenderCampo(builder, 3, "col-sm-3 text-center", "Nombre:", BadgeStyle.Light, DatosBajaDto.NombrePersonalBaja ?? "", "me-1");
            RenderCampo(builder, 4, "col-sm-3 text-center", "Puesto:", BadgeStyle.Light, DatosBajaDto.PuestoBaja ?? "", "me-1");
            // The date is turned into text by string interpolation, so it uses the current
            // culture's default date and time format.
            RenderCampo(builder, 5, "col-sm-3 text-center", "Fecha Solicitud Baja:", BadgeStyle.Light, $"{DatosBajaDto.FechaSolicitudBaja}", "me-1");
            builder.CloseElement();

            builder.AddMarkupContent(6, "<br>");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "row");
            RenderCampo(builder, 9, "col-sm-6 text-center", "Tipo de Baja:", BadgeStyle.Light, DatosBajaDto.sTipoBaja ?? "", null);
            RenderCampo(builder, 10, "col-sm-6 text-center", "Motivo y submotivo de baja:", estilocolorBaja, DatosBajaDto.sMotivoBaja ?? "", "me-1");
            builder.CloseElement();

            builder.AddMarkupContent(11, "<br>");

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "row");
            builder.OpenComponent<RadzenFormField>(14);
            builder.AddAttribute(15, "Text", "Justificación de la baja");
            builder.AddAttribute(16, "Variant", Variant.Text);
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(campo =>
            {
                campo.OpenComponent<RadzenTextArea>(18);
                campo.AddAttribute(19, "ReadOnly", true);
                // Read-only, so the ValueChanged callback below does not fire from the text area
                // itself; the binding only keeps the form field in sync with the DTO.
                campo.AddAttribute(20, "Value", DatosBajaDto.JustificacionBaja);
                campo.AddAttribute(21, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => DatosBajaDto.JustificacionBaja = valor));
                campo.AddAttribute(22, "ValueExpression", (Expression<Func<string>>)(() => DatosBajaDto.JustificacionBaja));
                campo.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(23, "<br>");

            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "row");
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "col-sm-2 text-start");
            builder.OpenComponent<RadzenButton>(28);
            builder.AddAttribute(29, "class", "rz-border-radius-10 rz-shadow-10");
            builder.AddAttribute(30, "Shade", Shade.Light);
            // Caption follows mensajeBoton, so the same button reads "Generar Link" or "Actualizar
            // Link" and in both cases runs GeneraLink.
            builder.AddAttribute(31, "Text", mensajeBoton);
            builder.AddAttribute(32, "ButtonStyle", ButtonStyle.Warning);
            builder.AddAttribute(33, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, GeneraLink));
            builder.CloseComponent();
            builder.CloseElement();
            // Link text comes straight from LinkDto, so after a successful GeneraLink it shows the
            // link returned by the service, ready to copy.
            RenderCampo(builder, 34, "col-sm-8 text-start", "Link Encuesta Salida:", BadgeStyle.Light, LinkDto.Link ?? "", "me-1");
            RenderCampo(builder, 35, "col-sm-2 text-center", "Vigencia:", BadgeStyle.Warning, $"{LinkDto.FechaVigencia}", "me-1");
            builder.CloseElement();
        }

        /// <summary>
        /// Draws a label and a badge inside a column div; wrapping them in a region lets each call
        /// reuse inner sequence numbers 0 to 7 while the caller's sequence number keeps the calls
        /// apart.
        /// </summary>
        private static void RenderCampo(RenderTreeBuilder builder, int sequence, string columna, string etiqueta, BadgeStyle estilo, string texto, string? claseBadge)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", columna);
            builder.OpenComponent<RadzenLabel>(2);
            builder.AddAttribute(3, "Text", etiqueta);
            builder.CloseComponent();
            builder.OpenComponent<RadzenBadge>(4);
            builder.AddAttribute(5, "BadgeStyle", estilo);
            builder.AddAttribute(6, "Text", texto);
            // The badge class is added only when given; the unit and termination-type badges pass
            // null and get no extra class.
            if (claseBadge != null)
            {
                builder.AddAttribute(7, "class", claseBadge);
            }
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
