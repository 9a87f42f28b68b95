/*
 * Renders an exit survey that is opened through a link token: it checks for a stored session,
 * loads the link and the departing employee's data, validates the answers and saves them through
 * IServiceEncuestaSalida. On initialization the user and session expiry are read from local
 * storage and a timer starts that sends the visitor to /Login once the expiry passes; the link is
 * then looked up and, if unused, the employee data is fetched and the survey DTO is tied to the
 * link. BuildRenderTree draws the page by hand with RenderTreeBuilder: each section method adds
 * inputs through small helpers that open their own regions, and every input is two-way bound to a
 * field of the one shared encuestaSalidaDto. Clicking the send button runs every section
 * validator, each raising its own notifications, and the DTO is posted only when all pass. The
 * datos flag switches the page between the form and a closing thank-you message, and Dispose stops
 * the timer.
 */
using Blazored.LocalStorage;
using ControlRH.Client.Services;
using ControlRH.Shared.Dto;
using ControlRH.Shared.LoginDtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;
using Radzen;
using Radzen.Blazor;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Timer = System.Timers.Timer;

namespace ControlRH.Client.Pages.LinkEncuesta
{
    /// <summary>
    /// Uses EmptyLayout, and the two routes let the page open with or without a trailing token
    /// segment, which binds to the token parameter below.
    /// </summary>
    [Layout(typeof(ControlRH.Client.Shared.EmptyLayout))]
    [Route("/EncuestaSalida")]
    [Route("/EncuestaSalida/{token}")]
    public class EncuestaSalida : ComponentBase, IDisposable
    {
        /// <summary>
        /// Holds every answer: all inputs bind their Value and ValueChanged to its fields, the
        /// validators read it, and after a successful save it is replaced by the object
        /// GrabaEncuesta returns.
        /// </summary>
        private EncuestaSalidaDto encuestaSalidaDto = new EncuestaSalidaDto();
        [Inject]
        private IServiceEncuestaSalida serviceEncuestaSalida { get; set; } = null!;
        [Inject]
        private NotificationService NotificationService { get; set; } = null!;
        [Inject]
        private DialogService DialogService { get; set; } = null!;
        [Inject]
        private NavigationManager NavManager { get; set; } = null!;
        [Inject]
        private ILocalStorageService localStorage { get; set; } = null!;
        /// <summary>
        /// Created only when a stored session is found; Dispose checks for null because the page
        /// can be torn down without one.
        /// </summary>
        private Timer? sessionTimer;
        /// <summary>
        /// Expiry instant parsed from local storage, compared with local DateTime.Now on every
        /// timer tick.
        /// </summary>
        private DateTime SessionExpDateTime;
        /// <summary>
        /// Stays null until the stored session is deserialized; BuildRenderTree shows only the
        /// loader while it is null, and its Token is sent with every service call.
        /// </summary>
        private UsuarioPODto Usr = null!;
        /// <summary>
        /// Link found by token; its IdLink and IdSolicitudBaja seed the survey DTO and its Usado
        /// flag decides whether the form is offered.
        /// </summary>
        private LinkEncuestaSalidumDto LinkDto = new LinkEncuestaSalidumDto();
        /// <summary>
        /// Departing employee's data, shown read-only in the general data card.
        /// </summary>
        private DatosEmpleadoDto DatosEmpleadoDto = new DatosEmpleadoDto();

        /// <summary>
        /// Route segment from /EncuestaSalida/{token}, passed unchanged to BuscaLinkToken.
        /// </summary>
        [Parameter] public string token { get; set; } = null!;
        private string numEmpleado = null!;
        /// <summary>
        /// True draws the form and send button, false draws the thank-you text; it is set true
        /// before the link lookup and back to false when the link was already used or a send
        /// starts.
        /// </summary>
        private bool datos = false;
        private bool faltanDatos = false;
        private BadgeStyle estilocolorBaja = BadgeStyle.Danger;
        /// <summary>
        /// Stays 0 until the phone and email reminders have blocked one otherwise valid send; once
        /// it is 1, validarSeccion7 no longer asks for them, so the next click submits even with
        /// both empty.
        /// </summary>
        private int telefonoCorreoUnaVez = 0;


        /// <summary>
        /// Runs in two independent stages, session restore and then link loading. A failure in the
        /// first, such as DateTime.Parse throwing on a missing or malformed expiry string, sends
        /// the visitor to /Login; a failure in the second is shown as an error notification and
        /// leaves the page in whatever state it reached.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Called without await, so the storage reads below run while the loader dialog is
                // open; the finally block closes it whether the session read succeeds, redirects
                // or throws.
                ShowBusyDialog();                
                // The session is stored as a JSON string under the key "Usr"; a missing key means
                // there is no session.
                string userLogged = await localStorage.GetItemAsync<string>("Usr");
                if (userLogged != null)
                {
                    string expiracion = await localStorage.GetItemAsync<string>("SessionExpDateTime");
                    SessionExpDateTime = DateTime.Parse(expiracion);
                    sessionTimer = new Timer();
                    // 37000 ms means the expiry check runs every 37 seconds, so the redirect can
                    // come up to that long after the stored time passes.
                    sessionTimer.Interval = 37000;
                    sessionTimer.Elapsed += OnTimerElapsed;
                    sessionTimer.Enabled = true;
                    // Deserialized after the timer starts; once this is non-null, BuildRenderTree
                    // replaces the loader with the page content.
                    Usr = JsonConvert.DeserializeObject<UsuarioPODto>(userLogged);
                }
                else { NavManager.NavigateTo("/Login", false, false); }
            }
            catch
            {
                NavManager.NavigateTo("/Login", false, false);
            }
            finally
            {                
                DialogService.Close();
            }
            try
            {                
                // Set before the lookups so that a successful load renders the form; only the
                // used-link branch turns it back off.
                datos = true;
                // Both the route token and the session token go to the lookup; exceptions from
                // this call or the employee lookup land in the catch below.
                LinkDto = await serviceEncuestaSalida.BuscaLinkToken(token, Usr.Token);
                // A link can be answered only once: an unused link loads the employee and binds
                // the survey to it, a used one hides the form and reports when it was used from
                // FechaUso.
                if (!LinkDto.Usado)
                {
                    DatosEmpleadoDto = await serviceEncuestaSalida.BuscarEmpleadoId(LinkDto.IdSolicitudBaja, Usr.Token);
                    // Copied into the DTO now so that the later GrabaEncuesta call carries which
                    // link and which exit request the answers belong to.
                    encuestaSalidaDto.IdLink = LinkDto.IdLink;
                    encuestaSalidaDto.IdFormatoBaja = LinkDto.IdSolicitudBaja;
                }
                else
                {
                    // With datos false, BuildRenderTree draws only the thank-you text, so a used
                    // link cannot be answered again from this page.
                    datos = false;
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Link de Encuesta", Detail = "El link ya fue usando el día " + LinkDto.FechaUso.ToString(), Duration = 10000 });

                }

            }
            catch (Exception ex)
            {
                // Shows the exception message as-is for 10 seconds; datos remains true here, so
                // the form is still drawn.
                NotificationService.Notify(new NotificationMessage
                {
                    Severity = NotificationSeverity.Error,
                    Summary = "Error:",
                    Detail = (ex).Message,
                    Duration = 10000
                });
            }
        }

        /// <summary>
        /// Options for question 1.1. SeccionMotivo and validarSeccion1 compare P1_1 with "Renuncia
        /// Voluntaria" by exact text, so renaming that entry changes which follow-up questions
        /// appear and are required.
        /// </summary>
        private string[] MotivoSeparacion =
        {
            "Renuncia Voluntaria",
            "Terminación de contrato",
            "Decisión de la empresa"
        };
        /// <summary>
        /// Options for question 1.1.1; "Mejor oferta laboral" unlocks the job-offer questions and
        /// "Otro" the free-text field, both matched by exact text.
        /// </summary>
        private string[] MotivoRenuncia =
        {
            "Mejor oferta laboral",
            "Cambio de residencia",            
            "Enfermedad",
            "Otro"
        };

        /// <summary>
        /// Opens the Loader component as a Radzen dialog with no title that Esc cannot close; the
        /// returned task finishes only when the dialog closes, so awaiting it would hold the caller
        /// until DialogService.Close.
        /// </summary>
        private async Task ShowBusyDialog()
        {
            
            await DialogService.OpenAsync<Components.Loader>("", null, new DialogOptions() { ShowTitle = false, Style = "min-height:auto;min-width:auto;width:auto", CloseDialogOnEsc = false });
        }

        /// <summary>
        /// Raised on each 37-second tick. Example: with expiry 10:00:00, a tick at 10:00:20 finds
        /// it past, disposes the timer so no later tick repeats the redirect, notifies and
        /// navigates to /Login; ticks before 10:00:00 do nothing.
        /// </summary>
        private void OnTimerElapsed(Object sender, System.Timers.ElapsedEventArgs e)
        {
            if (SessionExpDateTime < DateTime.Now)
            {
                sessionTimer.Dispose();
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Sesión Caducada", Detail = "Ingrese Nuevamente" });
                NavManager.NavigateTo("/Login", false, false);
            }
        }
        /// <summary>
        /// Every validator is called without short-circuiting, so one click reports all missing
        /// answers at once; section 2 has none because its questions are only check boxes. Example:
        /// sections 1, 3, 4, 5 and 6 pass but the phone is empty on the first click, so
        /// validarSeccion7 fails, telefonoCorreoUnaVez becomes 1 and nothing is sent; on the second
        /// click validarSeccion7 returns true and the survey is saved.
        /// </summary>
        public async void BtnEnviar()
        {
            bool envio = true;
            if(!validarSeccion1()){ envio = false; }
            if (!validarSeccion3()) { envio = false; }
            if (!validarSeccion4()) { envio = false; }
            if (!validarSeccion5()) { envio = false; }
            if (!validarSeccion6()) { envio = false; }
            // The counter is raised only when everything else passed, so while other sections
            // still fail, the phone and email reminders reappear on each click.
            if (!validarSeccion7())
            {
                if (envio) { telefonoCorreoUnaVez = 1; envio = false; }
                else { envio = false; } 
            }
            
            if (envio)
            {
                // Cleared before the await so the next render shows the thank-you banner. The
                // button is also gone by then, which prevents a second submit while the save is in
                // progress. A failed save shows the form again with its answers and the error.
                datos = false;
                try
                {
                    // On success the DTO is replaced by the service result and datos stays false,
                    // so the thank-you text remains.
                    encuestaSalidaDto = await serviceEncuestaSalida.GrabaEncuesta(encuestaSalidaDto, Usr.Token);
                }
                catch (Exception ex)
                {
                    datos = true;
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error:", Detail = ex.Message, Duration = 10000 });
                    // The click callback already re-rendered when BtnEnviar first yielded at the
                    // await, so this explicit call is what redraws the form after a failed save.
                    StateHasChanged();
                }
            }
            
        }
        /// <summary>
        /// "Seleccionar" counts as no choice. Any reason other than "Renuncia Voluntaria" passes at
        /// once, since the resignation follow-ups are then hidden. With no reason chosen the 1.1.1
        /// check still runs, so two notices can appear. Under "Mejor oferta laboral" with 1.2.1
        /// ticked, company, position and salary must each be non-empty, each failure giving its own
        /// notice.
        /// </summary>
        private bool validarSeccion1()
        {
            bool correcto = true;
            if (encuestaSalidaDto.P1_1 == "Seleccionar")
            {
                correcto = false;
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Faltan datos", Detail = "Por favor llene la sección 1", Duration = 10000 });
            }
            else if (encuestaSalidaDto.P1_1 != "Renuncia Voluntaria")
            {
                return true;
            }
            if (encuestaSalidaDto.P1_1_1 == "Seleccionar")
            {
                correcto = false;
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Faltan datos", Detail = "Por favor conteste la pregunta 1.1.1 Motivo de la renuncia", Duration = 10000 });
            }
            else if (encuestaSalidaDto.P1_1_1 == "Mejor oferta laboral")
            {
                if (encuestaSalidaDto.P1_2_1)
                {
                    if (encuestaSalidaDto.P1_2_2 == "")
                    {
                        correcto = false;
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Faltan datos", Detail = "Por favor conteste la pregunta 1.2.2 Nombre de la empresa", Duration = 10000 });
                    }
                    if (encuestaSalidaDto.P1_2_3 == "")
                    {
                        correcto = false;
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Faltan datos", Detail = "Por favor conteste la pregunta 1.2.3 Posición", Duration = 10000 });
                    }
                    if (encuestaSalidaDto.P1_2_4 == "")
                    {
                        correcto = false;
                        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Faltan datos", Detail = "Por favor conteste la pregunta 1.2.4 Sueldo", Duration = 10000 });
                    }
                }
            }
            return correcto;
        }
        /// <summary>
        /// Free-text answer 3.10 must not be empty.
        /// </summary>
        private bool validarSeccion3()
        {
            bool correcto = true;
            if (encuestaSalidaDto.P3_10 == "")
            {
                correcto = false;
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Faltan datos", Detail = "Por favor conteste la pregunta 3.10 ¿Cuáles fueron tus resultados...?", Duration = 10000 });
            }
            return correcto;
        }
        /// <summary>
        /// Free-text answer 4.3 must not be empty.
        /// </summary>
        private bool validarSeccion4()
        {
            bool correcto = true;
            if (encuestaSalidaDto.P4_3 == "")
            {
                correcto = false;
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Faltan datos", Detail = "Por favor conteste la pregunta 4.3 Sobre la experiencia laboral...?", Duration = 10000 });
            }
            return correcto;
        }
        /// <summary>
        /// Answer 5.1.1 is required only when 5.1 is ticked, the same condition under which
        /// SeccionFlexibilidad draws the field.
        /// </summary>
        private bool validarSeccion5()
        {
            bool correcto = true;
            if (encuestaSalidaDto.P5_1_1 == "" && encuestaSalidaDto.P5_1)
            {
                correcto = false;
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Faltan datos", Detail = "Por favor conteste la pregunta 5.1.1 sobre ¿Cómo viviste la flexibilidad...?", Duration = 10000 });
            }
            return correcto;
        }
        /// <summary>
        /// Checks run only when 6.1 is ticked, the same condition that draws 6.2 to 6.4; then a
        /// ticked "Otro" needs a description in P6_2_12 and a ticked 6.3 needs a name in P6_3_1.
        /// </summary>
        private bool validarSeccion6()
        {
            bool correcto = true;
            if (encuestaSalidaDto.P6_1)
            {
                if (encuestaSalidaDto.P6_2_11 && encuestaSalidaDto.P6_2_12 == "")
                {
                    correcto = false;
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Faltan datos", Detail = "Por favor describe la situación la conducta contra principios y valores ¿Describe la situación?", Duration = 10000 });
                }
                if (encuestaSalidaDto.P6_3 && encuestaSalidaDto.P6_3_1 == "")
                {
                    correcto = false;
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Faltan datos", Detail = "Por favor contesta con quién reportaste la situación", Duration = 10000 });
                }
            }
            return correcto;
        }
        /// <summary>
        /// Fails when phone or email is empty, each with its own reminder, but only while
        /// telefonoCorreoUnaVez is 0; after BtnEnviar raises it, this section always passes.
        /// </summary>
        private bool validarSeccion7()
        {
            bool correcto = true;
            if (encuestaSalidaDto.Telefono == "" && telefonoCorreoUnaVez==0)
            {
                correcto = false;
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Teléfono", Detail = "De ser posible déjanos un teléfono donde nos podamos comunicar contigo", Duration = 10000 });
            }
            if (encuestaSalidaDto.email == "" && telefonoCorreoUnaVez == 0)
            {
                correcto = false;
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Correo", Detail = "De ser posible déjanos un correo donde nos podamos poner en contacto contigo", Duration = 10000 });
            }
            return correcto;
        }
        /// <summary>
        /// Stops the session timer when the component is removed; without this the timer would keep
        /// ticking and could still redirect to /Login from a page no longer shown.
        /// </summary>
        public void Dispose()
        {
            if (sessionTimer != null)
            {
                sessionTimer.Dispose();
            }
        }

        /// <summary>
        /// Builds the markup by hand instead of with Razor. Sequence numbers are fixed per call
        /// site so Blazor's diff can match frames across renders; every helper opens a region,
        /// which restarts its inner numbering at 0 and lets one helper be used at many places.
        /// Three states: no user yet (loader only), datos true (form) and datos false (thank-you).
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<title>Encuesta de Salida</title>");
            // While the session is unread, only a loader on a gradient body is drawn and the
            // method returns, so nothing below reads employee data.
            if (Usr == null)
            {
                builder.OpenComponent<RadzenBody>(1);
                builder.AddAttribute(2, "Style", "background: linear-gradient(to right, #53cfbb, #022748)");
                builder.AddAttribute(3, "ChildContent", (RenderFragment)(b =>
                {
                    b.OpenElement(0, "div");
                    b.AddAttribute(1, "class", "rz-p-4");
                    b.OpenComponent<Components.Loader>(2);
                    b.CloseComponent();
                    b.CloseElement();
                }));
                builder.CloseComponent();
                return;
            }
            // The header is drawn in both the form and the thank-you states.
            builder.AddMarkupContent(4, "<div class=\"row\"><div class=\"col-sm-12 text-center\" style=\"color:white\"><h2>Encuesta de Salida</h2></div><div class=\"col-sm-12 text-center\" style=\"color:white\"><h6>OPR-09-FO-02</h6></div></div><br>");
            if (datos)
            {
                // Each section method matches the RenderFragment delegate and runs inside its
                // card's fieldset. Sections 1, 3, 5 and the contact card are passed true and get
                // the yellow highlighted style, the others the filled light style, so the cards
                // alternate.
                AddSeccion(builder, 5, false, SeccionDatosGenerales);
                AddSeccion(builder, 6, true, SeccionMotivo);
                AddSeccion(builder, 7, false, SeccionCondiciones);
                AddSeccion(builder, 8, true, SeccionLiderazgo);
                AddSeccion(builder, 9, false, SeccionSatisfaccion);
                AddSeccion(builder, 10, true, SeccionFlexibilidad);
                AddSeccion(builder, 11, false, SeccionPrincipios);
                AddSeccion(builder, 12, true, SeccionContacto);
                builder.AddMarkupContent(13, "<br>");
                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "col-sm-12 text-center");
                builder.OpenComponent<RadzenButton>(16);
                builder.AddAttribute(17, "class", "rz-border-radius-10 rz-shadow-10");
                builder.AddAttribute(18, "Shade", Shade.Light);
                builder.AddAttribute(19, "Text", "Enviar Encuesta");
                builder.AddAttribute(20, "ButtonStyle", ButtonStyle.Warning);
                // BtnEnviar is async void. The click callback therefore does not await the save,
                // and exceptions from the save are not routed through the event callback; BtnEnviar
                // catches them itself.
                builder.AddAttribute(21, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, BtnEnviar));
                builder.AddAttribute(22, "Style", "color:black");
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(23, "<br>");
                return;
            }
            // Reached whenever datos is false: after a send starts, after a successful save, and
            // when the link was already used.
            builder.AddMarkupContent(24, "<div class=\"row\"><div class=\"col-sm-12 text-center\" style=\"color:white\"><h2>¡GRACIAS POR AYUDARNOS A SER MEJORES!</h2></div></div>");
        }

        /// <summary>
        /// Two rows of four label and badge pairs whose column widths add to 12 (1+2, 1+2, 1+2,
        /// 2+1). The name joins paternal, maternal and given parts with single spaces, and other
        /// missing texts become empty badges through ??.
        /// </summary>
        private void SeccionDatosGenerales(RenderTreeBuilder b)
        {
            AddTitulo(b, 0, "Datos Generales");
            b.AddMarkupContent(1, "<br>");
            b.OpenElement(2, "div");
            b.AddAttribute(3, "class", "row");
            AddDato(b, 4, "col-sm-1 text-end", "Nombre:", "col-sm-2 text-start", BadgeStyle.Light, DatosEmpleadoDto.paterno + " " + DatosEmpleadoDto.materno + " " + DatosEmpleadoDto.nombre, "me-1");
            AddDato(b, 5, "col-sm-1 text-end", "Puesto:", "col-sm-2 text-start", BadgeStyle.Light, DatosEmpleadoDto.puesto ?? "", "me-1");
            AddDato(b, 6, "col-sm-1 text-end", "Jefe:", "col-sm-2 text-start", BadgeStyle.Light, DatosEmpleadoDto.Nombre_Ultimo_Jefe ?? "", "me-1");
            // ToShortDateString formats the dates by the current culture.
            AddDato(b, 7, "col-sm-2 text-end", "Fecha Ingreso:", "col-sm-1 text-start", BadgeStyle.Light, DatosEmpleadoDto.fecha_alta.ToShortDateString(), "me-1");
            b.CloseElement();
            b.AddMarkupContent(8, "<br>");
            b.OpenElement(9, "div");
            b.AddAttribute(10, "class", "row");
            // Area is the only badge in Success style and passes no extra class, so AddDato omits
            // the class attribute.
            AddDato(b, 11, "col-sm-1 text-end", "Area:", "col-sm-2 text-start", BadgeStyle.Success, DatosEmpleadoDto.costos_d ?? "", null);
            AddDato(b, 12, "col-sm-1 text-end", "Localidad:", "col-sm-2 text-start", BadgeStyle.Light, DatosEmpleadoDto.region_d ?? "", "me-1");
            AddDato(b, 13, "col-sm-1 text-end", "N°Empleado:", "col-sm-2 text-start", BadgeStyle.Light, $"{DatosEmpleadoDto.empleado}", "me-1");
            AddDato(b, 14, "col-sm-2 text-end", "Fecha Solucitud Baja:", "col-sm-1 text-start", BadgeStyle.Light, DatosEmpleadoDto.fechaSolictudBaja.ToShortDateString(), "me-1");
            b.CloseElement();
        }

        /// <summary>
        /// Question 1.1 is always shown and its answer controls the rest. The 1.1.1 label and
        /// drop-down stay in the tree and are hidden through Visible unless the reason is "Renuncia
        /// Voluntaria", while the 1.1.2 and 1.2 blocks are added or left out entirely.
        /// </summary>
        private void SeccionMotivo(RenderTreeBuilder b)
        {
            b.AddMarkupContent(0, "<br>");
            AddTitulo(b, 1, "1.- Motivo de Separación");
            b.AddMarkupContent(2, "<br>");
            b.OpenElement(3, "div");
            b.AddAttribute(4, "class", "row");
            b.OpenElement(5, "div");
            b.AddAttribute(6, "class", "col-sm-6 text-end");
            AddEtiqueta(b, 7, "1.1.- ¿Motivo de la separación?");
            b.OpenComponent<RadzenDropDown<string>>(8);
            b.AddAttribute(9, "Data", MotivoSeparacion);
            b.AddAttribute(10, "Style", "width: 80%; max-width: 400px;");
            b.AddAttribute(11, "Name", "DropDownBindMotivo");
            b.AddAttribute(12, "Value", encuestaSalidaDto.P1_1);
            // Value, ValueChanged and ValueExpression together form a two-way binding; the
            // callback's receiver is this component, so each change re-renders the page and the
            // dependent questions appear or vanish at once.
            b.AddAttribute(13, "ValueChanged", EventCallback.Factory.Create<string>(this, v => encuestaSalidaDto.P1_1 = v));
            b.AddAttribute(14, "ValueExpression", (Expression<Func<string>>)(() => encuestaSalidaDto.P1_1));
            b.CloseComponent();
            b.CloseElement();
            b.CloseElement();
            b.AddMarkupContent(15, "<br>");
            b.OpenElement(16, "div");
            b.AddAttribute(17, "class", "row");
            b.OpenElement(18, "div");
            b.AddAttribute(19, "class", "col-sm-6 text-end");
            b.OpenComponent<RadzenLabel>(20);
            b.AddAttribute(21, "Text", "1.1.1 ¿Motivo de la renuncia?");
            b.AddAttribute(22, "Visible", encuestaSalidaDto.P1_1 == "Renuncia Voluntaria");
            b.CloseComponent();
            b.OpenComponent<RadzenDropDown<string>>(23);
            b.AddAttribute(24, "Data", MotivoRenuncia);
            b.AddAttribute(25, "Style", "width: 80%; max-width: 400px;");
            b.AddAttribute(26, "Name", "DropDownBindMotivo");
            b.AddAttribute(27, "Visible", encuestaSalidaDto.P1_1 == "Renuncia Voluntaria");
            b.AddAttribute(28, "Value", encuestaSalidaDto.P1_1_1);
            b.AddAttribute(29, "ValueChanged", EventCallback.Factory.Create<string>(this, v => encuestaSalidaDto.P1_1_1 = v));
            b.AddAttribute(30, "ValueExpression", (Expression<Func<string>>)(() => encuestaSalidaDto.P1_1_1));
            b.CloseComponent();
            b.CloseElement();
            // Depends only on P1_1_1; the field shares the row with the 1.1.1 drop-down.
            if (encuestaSalidaDto.P1_1_1 == "Otro")
            {
                AddCampo<RadzenTextBox>(b, 31, "col-sm-6 text-center", "1.1.2. Especificar", "Especificar", "width: 100%; max-width: 400px;", encuestaSalidaDto.P1_1_2, v => encuestaSalidaDto.P1_1_2 = v, () => encuestaSalidaDto.P1_1_2);
            }
            b.CloseElement();
            b.AddMarkupContent(32, "<br>");
            // Both conditions are needed, so switching 1.1 away from resignation hides the offer
            // questions even if 1.1.1 still holds "Mejor oferta laboral".
            if (encuestaSalidaDto.P1_1_1 == "Mejor oferta laboral" && encuestaSalidaDto.P1_1 == "Renuncia Voluntaria")
            {
                b.OpenElement(33, "div");
                b.AddAttribute(34, "class", "row");
                b.OpenElement(35, "div");
                b.AddAttribute(36, "class", "col-sm-3 text-center");
                AddEtiqueta(b, 37, "1.2.1 ¿Aceptó otra oferta de trabajo?");
                AddCasilla(b, 38, "CheckBoxAceptoferta", "CheckBox1", encuestaSalidaDto.P1_2_1, v => encuestaSalidaDto.P1_2_1 = v, () => encuestaSalidaDto.P1_2_1);
                b.CloseElement();
                // Company, position and salary appear only once 1.2.1 is ticked, the condition
                // under which validarSeccion1 requires them.
                if (encuestaSalidaDto.P1_2_1 && encuestaSalidaDto.P1_1 == "Renuncia Voluntaria")
                {
                    AddCampo<RadzenTextBox>(b, 39, "col-sm-3 text-center", "1.2.2 Nombre de la empresa:", "Empresa", "width: 100%; max-width: 100px;", encuestaSalidaDto.P1_2_2, v => encuestaSalidaDto.P1_2_2 = v, () => encuestaSalidaDto.P1_2_2);
                    AddCampo<RadzenTextBox>(b, 40, "col-sm-3 text-center", "1.2.3 Posición:", "Posición", "width: 100%; max-width: 100px;", encuestaSalidaDto.P1_2_3, v => encuestaSalidaDto.P1_2_3 = v, () => encuestaSalidaDto.P1_2_3);
                    AddCampo<RadzenTextBox>(b, 41, "col-sm-3 text-center", "1.2.4 Sueldo:", "Sueldo", "width: 100%; max-width: 100px;", encuestaSalidaDto.P1_2_4, v => encuestaSalidaDto.P1_2_4 = v, () => encuestaSalidaDto.P1_2_4);
                }
                b.CloseElement();
            }
        }

        /// <summary>
        /// Four yes/no questions; an unticked box is false and labelled No, so this section has
        /// nothing to validate.
        /// </summary>
        private void SeccionCondiciones(RenderTreeBuilder b)
        {
            b.AddMarkupContent(0, "<br>");
            AddTitulo(b, 1, "2.- Condiciones de trabajo y empleo");
            b.AddMarkupContent(2, "<br>");
            AddPreguntaSiNo(b, 3, "2.1. ¿Tus horarios de trabajo fueron respetados?", encuestaSalidaDto.P2_1, v => encuestaSalidaDto.P2_1 = v, () => encuestaSalidaDto.P2_1);
            b.AddMarkupContent(4, "<br>");
            AddPreguntaSiNo(b, 5, "2.2. ¿Disfrutaste tus periodos de vacaciones en tiempo y forma?", encuestaSalidaDto.P2_2, v => encuestaSalidaDto.P2_2 = v, () => encuestaSalidaDto.P2_2);
            b.AddMarkupContent(6, "<br>");
            AddPreguntaSiNo(b, 7, "2.3. ¿Realizaste actividades correspondientes a tu posición?", encuestaSalidaDto.P2_3, v => encuestaSalidaDto.P2_3 = v, () => encuestaSalidaDto.P2_3);
            b.AddMarkupContent(8, "<br>");
            AddPreguntaSiNo(b, 9, "2.4. ¿Contaste con las herramientas de trabajo para tu rol?", encuestaSalidaDto.P2_4, v => encuestaSalidaDto.P2_4 = v, () => encuestaSalidaDto.P2_4);
        }

        /// <summary>
        /// Nine yes/no questions followed by free-text answer 3.10, which validarSeccion3 requires.
        /// </summary>
        private void SeccionLiderazgo(RenderTreeBuilder b)
        {
            b.AddMarkupContent(0, "<br>");
            AddTitulo(b, 1, "3.- Liderazgo");
            b.AddMarkupContent(2, "<br>");
            AddPreguntaSiNo(b, 3, "3.1. ¿Mi jefe se dirige con respeto hacia los demás?", encuestaSalidaDto.P3_1, v => encuestaSalidaDto.P3_1 = v, () => encuestaSalidaDto.P3_1);
            b.AddMarkupContent(4, "<br>");
            AddPreguntaSiNo(b, 5, "3.2. ¿Promueve una buena comunicación entre jefes y subordinados?", encuestaSalidaDto.P3_2, v => encuestaSalidaDto.P3_2 = v, () => encuestaSalidaDto.P3_2);
            b.AddMarkupContent(6, "<br>");
            AddPreguntaSiNo(b, 7, "3.3. ¿Promueve un buen clima laboral a través del ejemplo?", encuestaSalidaDto.P3_3, v => encuestaSalidaDto.P3_3 = v, () => encuestaSalidaDto.P3_3);
            b.AddMarkupContent(8, "<br>");
            AddPreguntaSiNo(b, 9, "3.4. ¿Comunica y promueve visión, misión y valores de la organización?", encuestaSalidaDto.P3_4, v => encuestaSalidaDto.P3_4 = v, () => encuestaSalidaDto.P3_4);
            b.AddMarkupContent(10, "<br>");
            AddPreguntaSiNo(b, 11, "3.5. ¿Distribuye la carga de trabajo de forma equitativa?", encuestaSalidaDto.P3_5, v => encuestaSalidaDto.P3_5 = v, () => encuestaSalidaDto.P3_5);
            b.AddMarkupContent(12, "<br>");
            AddPreguntaSiNo(b, 13, "3.6. ¿Favorece el desarollo personal y laboral con retroalimentaciones oportunas y objetivas?", encuestaSalidaDto.P3_6, v => encuestaSalidaDto.P3_6 = v, () => encuestaSalidaDto.P3_6);
            b.AddMarkupContent(14, "<br>");
            AddPreguntaSiNo(b, 15, "3.7. ¿Logra el compromiso del equipo en la consecución de los objetivos?", encuestaSalidaDto.P3_7, v => encuestaSalidaDto.P3_7 = v, () => encuestaSalidaDto.P3_7);
            b.AddMarkupContent(16, "<br>");
            AddPreguntaSiNo(b, 17, "3.8. ¿Crea entorno motivador?", encuestaSalidaDto.P3_8, v => encuestaSalidaDto.P3_8 = v, () => encuestaSalidaDto.P3_8);
            b.AddMarkupContent(18, "<br>");
            AddPreguntaSiNo(b, 19, "3.9. ¿Escucha opiniones y las segurencias de los colaboradores?", encuestaSalidaDto.P3_9, v => encuestaSalidaDto.P3_9 = v, () => encuestaSalidaDto.P3_9);
            b.AddMarkupContent(20, "<br>");
            b.OpenElement(21, "div");
            b.AddAttribute(22, "class", "row");
            AddCampo<RadzenTextArea>(b, 23, "col-sm-12 text-start", "3.10. ¿Cuáles fueron tus resultados de los últimos 3 años de tus objetivos?", "Resultados", "width: 100%; max-width: 100%;", encuestaSalidaDto.P3_10, v => encuestaSalidaDto.P3_10 = v, () => encuestaSalidaDto.P3_10);
            b.CloseElement();
        }

        /// <summary>
        /// Yes/no questions around free-text answer 4.3, which validarSeccion4 requires.
        /// </summary>
        private void SeccionSatisfaccion(RenderTreeBuilder b)
        {
            b.AddMarkupContent(0, "<br>");
            AddTitulo(b, 1, "4.- Satisfacción en el trabajo");
            b.AddMarkupContent(2, "<br>");
            AddPreguntaSiNo(b, 3, "4.1. ¿El trabajo cumplió con tus expectativas?", encuestaSalidaDto.P4_1, v => encuestaSalidaDto.P4_1 = v, () => encuestaSalidaDto.P4_1);
            b.AddMarkupContent(4, "<br>");
            AddPreguntaSiNo(b, 5, "4.2. ¿Tuviste retos importantes y desafiantes en tu trabajo?", encuestaSalidaDto.P4_2, v => encuestaSalidaDto.P4_2 = v, () => encuestaSalidaDto.P4_2);
            b.AddMarkupContent(6, "<br>");
            AddPreguntaAbierta(b, 7, "col-sm-12 text-lg-start", "4.3. ¿Qué te dejó esta experiencia laboral?", "col-sm-12 text-lg-start", "Resultados", encuestaSalidaDto.P4_3, v => encuestaSalidaDto.P4_3 = v, () => encuestaSalidaDto.P4_3);
            b.AddMarkupContent(8, "<br>");
            AddPreguntaSiNo(b, 9, "4.4. ¿Recibiste capacitación para poder desempeñar adecuadamente tu trabajo?", encuestaSalidaDto.P4_4, v => encuestaSalidaDto.P4_4 = v, () => encuestaSalidaDto.P4_4);
        }

        /// <summary>
        /// 5.1.1 is drawn only when 5.1 is ticked; sequence numbers 4 and 5 are then absent while
        /// later frames keep theirs, so the diff stays stable.
        /// </summary>
        private void SeccionFlexibilidad(RenderTreeBuilder b)
        {
            b.AddMarkupContent(0, "<br>");
            AddTitulo(b, 1, "5.- Flexibilidad e Inclusión");
            b.AddMarkupContent(2, "<br>");
            AddPreguntaSiNo(b, 3, "5.1. ¿Viviste la fexibilidad en la compañia?", encuestaSalidaDto.P5_1, v => encuestaSalidaDto.P5_1 = v, () => encuestaSalidaDto.P5_1);
            if (encuestaSalidaDto.P5_1)
            {
                b.AddMarkupContent(4, "<br>");
                AddPreguntaAbierta(b, 5, "col-sm-12 text-lg-start", "5.1.1 Compártenos ¿Cómo?", "col-sm-12 text-lg-start", "Resultados", encuestaSalidaDto.P5_1_1, v => encuestaSalidaDto.P5_1_1 = v, () => encuestaSalidaDto.P5_1_1);
            }
            b.AddMarkupContent(6, "<br>");
            AddPreguntaSiNo(b, 7, "5.2. ¿La flexibilidad de compañia fue importante para tu permanencia?", encuestaSalidaDto.P5_2, v => encuestaSalidaDto.P5_2 = v, () => encuestaSalidaDto.P5_2);
            b.AddMarkupContent(8, "<br>");
            AddPreguntaSiNo(b, 9, "5.3. ¿Tu decisión de dejar la compañía tiene que ver con la igualdad de oportunidades?", encuestaSalidaDto.P5_3, v => encuestaSalidaDto.P5_3 = v, () => encuestaSalidaDto.P5_3);
            b.AddMarkupContent(10, "<br>");
            AddPreguntaSiNo(b, 11, "5.4. ¿Existe igualdad en la flexibilidad de horarios, vestimenta, diversidad, etc.?", encuestaSalidaDto.P5_4, v => encuestaSalidaDto.P5_4 = v, () => encuestaSalidaDto.P5_4);
        }

        /// <summary>
        /// Everything after 6.1 is drawn only when 6.1 is ticked; 6.1 passes its own check box
        /// names instead of the defaults.
        /// </summary>
        private void SeccionPrincipios(RenderTreeBuilder b)
        {
            b.AddMarkupContent(0, "<br>");
            AddTitulo(b, 1, "6.- Principios y valores del negocio");
            b.AddMarkupContent(2, "<br>");
            AddPreguntaSiNo(b, 3, "6.1. ¿Tienes conocimiento de alguna conducta que vaya en contra de los principios y valores de la empresa que haya sido realizada por el personal, clientes y/o proveedores?", encuestaSalidaDto.P6_1, v => encuestaSalidaDto.P6_1 = v, () => encuestaSalidaDto.P6_1, "CheckBox6_1", "CheckBox6_1");
            if (encuestaSalidaDto.P6_1)
            {
                b.AddMarkupContent(4, "<br>");
                b.OpenElement(5, "div");
                b.AddAttribute(6, "class", "row");
                b.OpenElement(7, "div");
                b.AddAttribute(8, "class", "col-sm-12 text-lg-center");
                AddEtiqueta(b, 9, "6.2. Elige alguna de estas opciones:");
                b.CloseElement();
                b.CloseElement();
                b.AddMarkupContent(10, "<br>");
                b.OpenElement(11, "div");
                b.AddAttribute(12, "class", "row");
                // Each option takes two col-sm-2 columns, so three options fill a 12-column row;
                // the last row holds two options and, when "Otro" is ticked, the description
                // field.
                AddOpcion(b, 13, "Soborno", encuestaSalidaDto.P6_2_1, v => encuestaSalidaDto.P6_2_1 = v, () => encuestaSalidaDto.P6_2_1);
                AddOpcion(b, 14, "Robo", encuestaSalidaDto.P6_2_2, v => encuestaSalidaDto.P6_2_2 = v, () => encuestaSalidaDto.P6_2_2);
                AddOpcion(b, 15, "Discriminación", encuestaSalidaDto.P6_2_3, v => encuestaSalidaDto.P6_2_3 = v, () => encuestaSalidaDto.P6_2_3);
                b.CloseElement();
                b.OpenElement(16, "div");
                b.AddAttribute(17, "class", "row");
                AddOpcion(b, 18, "Conflicto de interés", encuestaSalidaDto.P6_2_4, v => encuestaSalidaDto.P6_2_4 = v, () => encuestaSalidaDto.P6_2_4);
                AddOpcion(b, 19, "Corrupción", encuestaSalidaDto.P6_2_5, v => encuestaSalidaDto.P6_2_5 = v, () => encuestaSalidaDto.P6_2_5);
                AddOpcion(b, 20, "Acoso sexual", encuestaSalidaDto.P6_2_6, v => encuestaSalidaDto.P6_2_6 = v, () => encuestaSalidaDto.P6_2_6);
                b.CloseElement();
                b.OpenElement(21, "div");
                b.AddAttribute(22, "class", "row");
                AddOpcion(b, 23, "Abuso de confianza", encuestaSalidaDto.P6_2_7, v => encuestaSalidaDto.P6_2_7 = v, () => encuestaSalidaDto.P6_2_7);
                AddOpcion(b, 24, "Fraude", encuestaSalidaDto.P6_2_8, v => encuestaSalidaDto.P6_2_8 = v, () => encuestaSalidaDto.P6_2_8);
                AddOpcion(b, 25, "Acoso laboral", encuestaSalidaDto.P6_2_9, v => encuestaSalidaDto.P6_2_9 = v, () => encuestaSalidaDto.P6_2_9);
                b.CloseElement();
                b.OpenElement(26, "div");
                b.AddAttribute(27, "class", "row");
                AddOpcion(b, 28, "Favoritismo", encuestaSalidaDto.P6_2_10, v => encuestaSalidaDto.P6_2_10 = v, () => encuestaSalidaDto.P6_2_10);
                AddOpcion(b, 29, "Otro", encuestaSalidaDto.P6_2_11, v => encuestaSalidaDto.P6_2_11 = v, () => encuestaSalidaDto.P6_2_11, "CheckBoxOtro");
                if (encuestaSalidaDto.P6_2_11)
                {
                    AddPreguntaAbierta(b, 30, "col-sm-12 text-lg-start", "Por favor describe la situación", "col-sm-12 text-lg-start", "Describe la situación", encuestaSalidaDto.P6_2_12, v => encuestaSalidaDto.P6_2_12 = v, () => encuestaSalidaDto.P6_2_12);
                }
                b.CloseElement();
                b.AddMarkupContent(31, "<br>");
                AddPreguntaSiNo(b, 32, "6.3. ¿Esta situación la reportaste con alguien en la compañía?", encuestaSalidaDto.P6_3, v => encuestaSalidaDto.P6_3 = v, () => encuestaSalidaDto.P6_3);
                b.AddMarkupContent(33, "<br>");
                // 6.3.1 appears only when 6.3 is ticked, matching the check in validarSeccion6.
                if (encuestaSalidaDto.P6_3)
                {
                    AddPreguntaAbierta(b, 34, "col-sm-7 text-lg-start", "6.3.1 ¿Con quién?", "col-sm-12 text-lg-start", "Nombre de la persona", encuestaSalidaDto.P6_3_1, v => encuestaSalidaDto.P6_3_1 = v, () => encuestaSalidaDto.P6_3_1);
                }
                AddPreguntaSiNo(b, 35, "6.4. ¿Fue reportada en nuestro sistema de Reporte de Integridad?", encuestaSalidaDto.P6_4, v => encuestaSalidaDto.P6_4 = v, () => encuestaSalidaDto.P6_4);
            }
        }

        /// <summary>
        /// Phone and email as free text; validarSeccion7 asks for them once before letting the
        /// survey go without them.
        /// </summary>
        private void SeccionContacto(RenderTreeBuilder b)
        {
            b.AddMarkupContent(0, "<br>");
            AddTitulo(b, 1, "Por favor ingresa tus datos");
            b.AddMarkupContent(2, "<br>");
            AddPreguntaAbierta(b, 3, "col-sm-2 text-lg-end", "Teléfono(s)", "col-sm-10 text-lg-start", "Teléfonos(s)", encuestaSalidaDto.Telefono, v => encuestaSalidaDto.Telefono = v, () => encuestaSalidaDto.Telefono);
            b.AddMarkupContent(4, "<br>");
            AddPreguntaAbierta(b, 5, "col-sm-2 text-lg-end", "Correo Personal", "col-sm-10 text-lg-start", "correo personal", encuestaSalidaDto.email, v => encuestaSalidaDto.email = v, () => encuestaSalidaDto.email);
            b.AddMarkupContent(6, "<br>");
        }

        /// <summary>
        /// Wraps a section in a RadzenCard holding a full-width fieldset. The highlighted and plain
        /// branches use separate attribute numbers (1-2 and 3-4) so the diff never confuses them,
        /// and the region restarts the card's numbering at 0 whatever seq is.
        /// </summary>
        private static void AddSeccion(RenderTreeBuilder b, int seq, bool destacada, RenderFragment contenido)
        {
            b.OpenRegion(seq);
            b.OpenComponent<RadzenCard>(0);
            if (destacada)
            {
                b.AddAttribute(1, "class", "my-4");
                b.AddAttribute(2, "Style", "background-color:rgb(255,200,50); ");
            }
            else
            {
                b.AddAttribute(3, "Style", "width: 100%; background-color:aliceblue");
                b.AddAttribute(4, "Variant", Variant.Filled);
            }
            // The section is handed on as the fieldset's ChildContent, so the section method runs
            // when the fieldset renders.
            b.AddAttribute(5, "ChildContent", (RenderFragment)(c =>
            {
                c.OpenComponent<RadzenFieldset>(0);
                c.AddAttribute(1, "Style", "width:100%; border-color:black!important");
                c.AddAttribute(2, "ChildContent", contenido);
                c.CloseComponent();
            }));
            b.CloseComponent();
            b.CloseRegion();
        }

        /// <summary>
        /// Bold, centered label in a row of its own.
        /// </summary>
        private static void AddTitulo(RenderTreeBuilder b, int seq, string titulo)
        {
            b.OpenRegion(seq);
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "row");
            b.OpenComponent<RadzenLabel>(2);
            b.AddAttribute(3, "Text", titulo);
            b.AddAttribute(4, "Style", "text-align:center; font-weight:bold");
            b.CloseComponent();
            b.CloseElement();
            b.CloseRegion();
        }

        /// <summary>
        /// Plain RadzenLabel inside a region so callers can place it under any sequence number.
        /// </summary>
        private static void AddEtiqueta(RenderTreeBuilder b, int seq, string texto)
        {
            b.OpenRegion(seq);
            b.OpenComponent<RadzenLabel>(0);
            b.AddAttribute(1, "Text", texto);
            b.CloseComponent();
            b.CloseRegion();
        }

        /// <summary>
        /// One read-only value as a label column and a badge column; clase null leaves the badge
        /// without a class attribute.
        /// </summary>
        private static void AddDato(RenderTreeBuilder b, int seq, string claseEtiqueta, string etiqueta, string claseValor, BadgeStyle estilo, string valor, string? clase)
        {
            b.OpenRegion(seq);
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", claseEtiqueta);
            AddEtiqueta(b, 2, etiqueta);
            b.CloseElement();
            b.OpenElement(3, "div");
            b.AddAttribute(4, "class", claseValor);
            b.OpenComponent<RadzenBadge>(5);
            b.AddAttribute(6, "BadgeStyle", estilo);
            b.AddAttribute(7, "Text", valor);
            if (clase != null)
            {
                b.AddAttribute(8, "class", clase);
            }
            b.CloseComponent();
            b.CloseElement();
            b.CloseRegion();
        }

        /// <summary>
        /// Bool check box bound to one DTO field, plus a label reading "Si" or "No" from the value
        /// at render time; the re-render after each change keeps the label in step.
        /// </summary>
        private void AddCasilla(RenderTreeBuilder b, int seq, string nombre, string componente, bool valor, Action<bool> asignar, Expression<Func<bool>> expresion)
        {
            b.OpenRegion(seq);
            b.OpenComponent<RadzenCheckBox<bool>>(0);
            b.AddAttribute(1, "Name", nombre);
            b.AddAttribute(2, "Value", valor);
            b.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, asignar));
            b.AddAttribute(4, "ValueExpression", expresion);
            b.CloseComponent();
            b.OpenComponent<RadzenLabel>(5);
            b.AddAttribute(6, "Text", valor ? "Si" : "No");
            b.AddAttribute(7, "Component", componente);
            b.AddAttribute(8, "Style", "margin-left: 8px; vertical-align: middle;");
            b.CloseComponent();
            b.CloseRegion();
        }

        /// <summary>
        /// One row with the question in a 7-wide column and the check box in a 5-wide column,
        /// adding to 12. Most questions share the default names; 6.1 overrides them.
        /// </summary>
        private void AddPreguntaSiNo(RenderTreeBuilder b, int seq, string pregunta, bool valor, Action<bool> asignar, Expression<Func<bool>> expresion, string nombre = "CheckBoxAceptoferta", string componente = "CheckBox1")
        {
            b.OpenRegion(seq);
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "row");
            b.OpenElement(2, "div");
            b.AddAttribute(3, "class", "col-sm-7 text-lg-start");
            AddEtiqueta(b, 4, pregunta);
            b.CloseElement();
            b.OpenElement(5, "div");
            b.AddAttribute(6, "class", "col-sm-5 text-lg-start");
            AddCasilla(b, 7, nombre, componente, valor, asignar, expresion);
            b.CloseElement();
            b.CloseElement();
            b.CloseRegion();
        }

        /// <summary>
        /// Option label and its check box, each in a 2-wide column, with no row of its own; the
        /// caller supplies the row.
        /// </summary>
        private void AddOpcion(RenderTreeBuilder b, int seq, string texto, bool valor, Action<bool> asignar, Expression<Func<bool>> expresion, string nombre = "CheckBoxAceptoferta")
        {
            b.OpenRegion(seq);
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "col-sm-2 text-lg-start");
            AddEtiqueta(b, 2, texto);
            b.CloseElement();
            b.OpenElement(3, "div");
            b.AddAttribute(4, "class", "col-sm-2 text-lg-start");
            AddCasilla(b, 5, nombre, "CheckBox1", valor, asignar, expresion);
            b.CloseElement();
            b.CloseRegion();
        }

        /// <summary>
        /// Generic string input; TCampo is RadzenTextBox or RadzenTextArea here and must accept
        /// Placeholder, Style, Value, ValueChanged and ValueExpression. The IComponent constraint
        /// is what OpenComponent&lt;T&gt; requires.
        /// </summary>
        private void AddTexto<TCampo>(RenderTreeBuilder b, int seq, string placeholder, string estilo, string valor, Action<string> asignar, Expression<Func<string>> expresion) where TCampo : IComponent
        {
            b.OpenRegion(seq);
            b.OpenComponent<TCampo>(0);
            b.AddAttribute(1, "Placeholder", placeholder);
            b.AddAttribute(2, "Style", estilo);
            b.AddAttribute(3, "Value", valor);
            b.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<string>(this, asignar));
            b.AddAttribute(5, "ValueExpression", expresion);
            b.CloseComponent();
            b.CloseRegion();
        }

        /// <summary>
        /// Label above a text input inside one column div whose class the caller picks; used for
        /// the single-line fields and for 3.10.
        /// </summary>
        private void AddCampo<TCampo>(RenderTreeBuilder b, int seq, string clase, string etiqueta, string placeholder, string estilo, string valor, Action<string> asignar, Expression<Func<string>> expresion) where TCampo : IComponent
        {
            b.OpenRegion(seq);
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", clase);
            AddEtiqueta(b, 2, etiqueta);
            AddTexto<TCampo>(b, 3, placeholder, estilo, valor, asignar, expresion);
            b.CloseElement();
            b.CloseRegion();
        }

        /// <summary>
        /// Open question as a row holding a label column and a full-width RadzenTextArea; callers
        /// pick only the column classes, so the same helper gives side-by-side (contact, 2 and 10)
        /// or stacked (12 and 12) layouts.
        /// </summary>
        private void AddPreguntaAbierta(RenderTreeBuilder b, int seq, string claseEtiqueta, string pregunta, string claseCampo, string placeholder, string valor, Action<string> asignar, Expression<Func<string>> expresion)
        {
            b.OpenRegion(seq);
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "row");
            b.OpenElement(2, "div");
            b.AddAttribute(3, "class", claseEtiqueta);
            AddEtiqueta(b, 4, pregunta);
            b.CloseElement();
            b.OpenElement(5, "div");
            b.AddAttribute(6, "class", claseCampo);
            AddTexto<RadzenTextArea>(b, 7, placeholder, "width: 100%; max-width: 100%;", valor, asignar, expresion);
            b.CloseElement();
            b.CloseElement();
            b.CloseRegion();
        }
    }
}
