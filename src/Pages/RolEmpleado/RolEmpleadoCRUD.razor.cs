/*
 * A Blazor page with a hand-built render tree that lists employee role assignments in a paged
 * Radzen grid and lets the user add a row or change an existing row's role. On start it opens a
 * busy dialog, loads the assignments and the role catalog, then closes the dialog. InsertaFila and
 * EditaFila put a row into edit mode and record it in catalogoInsert or catalogoUpdate. The check
 * button calls GuardaFila, whose UpdateRow makes the grid raise RowCreate or RowUpdate. Both
 * events go to CreaFila, which builds rolEmpleadoDto from the row plus the page-wide selected
 * role, sends it to the service, shows a notification and reloads the list. isReady switches the
 * page between the grid and a loader.
 */
using ControlRH.Client.Components;
using ControlRH.Client.Services;
using ControlRH.Shared.Dto;
using ControlRH.Shared.LoginDtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Collections.Generic;
using System.Diagnostics.Metrics;
using System.Linq.Expressions;
using System.Net.Http.Json;
using Radzen;
using Radzen.Blazor;
using Blazored.LocalStorage;
using System.Xml.Linq;
using Newtonsoft.Json;

namespace ControlRH.Client.Pages.RolEmpleado
{
    public class RolEmpleadoCRUD: ComponentBase
    {
        /// <summary>
        /// Nothing in this class reads or writes this list.
        /// </summary>
        private List<RolEmpleadoDto> listaRolEmpleadoDto = new List<RolEmpleadoDto>();
        /// <summary>
        /// This is the grid's data source. Each call to ObtieneListaRolEmpleadoAsync replaces it,
        /// which is how a save shows up in the grid.
        /// </summary>
        private List<UsuarioRolDto> listaUsuarioRolDto = new List<UsuarioRolDto>();
        /// <summary>
        /// The role catalog. It feeds the role dropdown and is the lookup EditaFila uses to
        /// preselect a row's current role.
        /// </summary>
        private List<CatRolesPODto> listaCatRolesPODto = new List<CatRolesPODto>();

        /// <summary>
        /// The one DTO that CreaFila fills and sends on every save. It is reused, so a field
        /// CreaFila does not set keeps whatever an earlier save left in it.
        /// </summary>
        public RolEmpleadoDto rolEmpleadoDto = new RolEmpleadoDto();
        public UsuarioRolDto usuarioRolDto = new UsuarioRolDto();
        public CatRolesPODto catRolesPODto = new CatRolesPODto();

        /// <summary>
        /// Assigned by the component reference capture in BuildRenderTree. It is null until the
        /// grid has rendered once, and InsertaFila, EditaFila, EditaCancela and GuardaFila all call
        /// through it.
        /// </summary>
        private RadzenDataGrid<UsuarioRolDto> RolEmpleadoGrid;
        /// <summary>
        /// Passed to the grid. InsertaFila and EditaFila compare it to decide when to clear the
        /// pending-row lists.
        /// </summary>
        private DataGridEditMode editMode;

        private RadzenDropDown<CatRolesPODto> CatRolesDropDown;
        private UsuarioPODto Usr;

        [Inject] private IServiceRolEmpleado _serviceRolEmpleado { get; set; }
        [Inject] private IServiceCatRoles _serviceCatRoles { get; set; }

        [Inject] NotificationService NotificationService { get; set; }
        [Inject] DialogService DialogService { get; set; }
        [Inject] TooltipService tooltipService { get; set; }
        [Inject] ILocalStorageService localStorage { get; set; }

        /// <summary>
        /// Rows currently open as new inserts. CreaFila and EditaCancela remove a row when it
        /// finishes, and Reset() clears the list.
        /// </summary>
        private List<UsuarioRolDto> catalogoInsert = new List<UsuarioRolDto>();
        /// <summary>
        /// Rows currently open for editing, cleared the same way as catalogoInsert.
        /// </summary>
        private List<UsuarioRolDto> catalogoUpdate = new List<UsuarioRolDto>();

        /// <summary>
        /// isReady starts true, but ObtieneListaRolEmpleadoAsync sets it false before its first
        /// await, so the first render shows the loader. numeroEditar starts true, which keeps the
        /// employee-number editor disabled until InsertaFila clears it.
        /// </summary>
        private bool isReady = true, numeroEditar = true;

        protected override async Task OnInitializedAsync()
        {
            // Not awaited on purpose: the OpenAsync task inside ShowBusyDialog only completes when
            // the dialog closes, so awaiting it here would stall the loads below until the Close
            // call that can never be reached.
            ShowBusyDialog();
            await ObtieneListaRolEmpleadoAsync();
            await ObtieneListaCatRolesAsync();
            // Closes the busy dialog once both lists have loaded. The dialog cannot be dismissed
            // with Esc, so this is what ends it.
            DialogService.Close();
        }

        /// <summary>
        /// Handler for the "Nuevo Rol" button. It enables the number editor, clears the shared role
        /// selection so the new row's dropdown starts empty, tracks the blank row and opens it in
        /// the grid as an inserted row.
        /// </summary>
        private async Task InsertaFila()
        {
            if (editMode == DataGridEditMode.Multiple)
            {
                Reset();
            }

            numeroEditar = false;
            catRolesPODto = null;

            UsuarioRolDto usuarioRolDto = new UsuarioRolDto();
            catalogoInsert.Add(usuarioRolDto);  
            await RolEmpleadoGrid.InsertRow(usuarioRolDto);
        }

        /// <summary>
        /// Shared handler for RowCreate and RowUpdate. An edited row is therefore saved through
        /// GuardaNuevoRolEmpleadoAsync exactly like a new one, carrying its IdRolEmpleado,
        /// NoEmpleado and the currently selected role, with IsActive forced to true.
        /// </summary>
        private async Task CreaFila(UsuarioRolDto usuarioRolDto)
        {
            // The row is no longer pending once it reaches here, so it is dropped from both
            // tracking lists before the save runs.
            Reset(usuarioRolDto);

            if (usuarioRolDto != null) 
            {
                this.rolEmpleadoDto.IdRolEmpleado = usuarioRolDto.IdRolEmpleado;
                this.rolEmpleadoDto.NoEmpleado = usuarioRolDto.NoEmpleado;
                // The role comes from the page-wide catRolesPODto, not from the row. Every row's
                // dropdown binds to that same field; InsertaFila clears it and EditaFila sets it
                // to the edited row's role.
                this.rolEmpleadoDto.IdCatRolesPO = this.catRolesPODto.IdCatRoles;
                this.rolEmpleadoDto.IsActive = true;
            }
            // The service's boolean decides the message: true gives the success notice, and
            // anything else gives the "already has a role" warning.
            if (await _serviceRolEmpleado.GuardaNuevoRolEmpleadoAsync(rolEmpleadoDto) == true)
            {
                NotificacionRol(NotificationSeverity.Success, "¡Éxito!", "Nuevo Rol asignado");
            }
            else
            {
                NotificacionRol(NotificationSeverity.Warning, "¡Atención!", "El Usuario ya tiene un Rol asignado");
            }
                

            // Reloading replaces listaUsuarioRolDto, so the grid shows the server's state
            // whichever branch was taken above.
            await ObtieneListaRolEmpleadoAsync();
            catalogoInsert.Remove(usuarioRolDto);
        }

        /// <summary>
        /// Opens an existing row for editing. In Single mode a pending insert is discarded from
        /// tracking first.
        /// </summary>
        private async Task EditaFila(UsuarioRolDto usuarioRolDto)
        {
            if (editMode == DataGridEditMode.Single && catalogoInsert.Count() > 0)
            {
                Reset();
            }

            // Disables the number editor, so an edit can change only the role.
            numeroEditar = true;
            // The dropdown is preselected by matching role names between the row and the catalog.
            // If no catalog entry has the row's NombreRol, the value is null and the required
            // validator keeps the row from saving until a role is picked.
            catRolesPODto = listaCatRolesPODto.FirstOrDefault(r => r.NombreRol == usuarioRolDto.NombreRol);

            catalogoUpdate.Add(usuarioRolDto);
            await RolEmpleadoGrid.EditRow(usuarioRolDto);
        }

        /// <summary>
        /// Stops tracking the row, then has the grid cancel its edit state.
        /// </summary>
        private void EditaCancela(UsuarioRolDto usuarioRolDto)
        {
            Reset(usuarioRolDto);
            RolEmpleadoGrid.CancelEditRow(usuarioRolDto);
        }

        /// <summary>
        /// Handler for the check button. UpdateRow runs the editor validators and, when they pass,
        /// raises RowCreate for an inserted row or RowUpdate for an edited one, both of which reach
        /// CreaFila. The busy dialog is shown during that call and closed afterwards.
        /// </summary>
        private async Task GuardaFila(UsuarioRolDto usuarioRolDto)
        {
            ShowBusyDialog();
            await RolEmpleadoGrid.UpdateRow(usuarioRolDto);
            DialogService.Close();
        }

        /// <summary>
        /// Forgets every pending insert and edit at once.
        /// </summary>
        private void Reset()
        {
            catalogoInsert.Clear();
            catalogoUpdate.Clear();
        }

        /// <summary>
        /// Forgets one row. Removing a row that is not in a list does nothing, so this is safe to
        /// call for either kind of row.
        /// </summary>
        private void Reset(UsuarioRolDto usuarioRolDto)
        {
            catalogoInsert.Remove(usuarioRolDto);
            catalogoUpdate.Remove(usuarioRolDto);
        }

        private async Task ObtieneListaRolEmpleadoAsync()
        {
            // Setting this first makes the next render show the loader while the request runs.
            isReady = false;
            listaUsuarioRolDto = await _serviceRolEmpleado.ObtieneListsRolEmpleadoAsync();
            // A null result returns early and leaves isReady false, so the page keeps showing the
            // loader instead of the grid.
            if(listaUsuarioRolDto == null)
                return;
            isReady = true;
        }

        private async Task ObtieneListaCatRolesAsync()
        {
            // Fills the catalog used by the role dropdown and by EditaFila's name lookup.
            listaCatRolesPODto = await _serviceCatRoles.ObtieneListaCatRolesAsync();
            if (listaCatRolesPODto == null)
                return;
        }

        private async Task ShowBusyDialog()
        {
            // Shows the Loader component as a modal with no title, sized to its content. Esc
            // closing is disabled, so only DialogService.Close removes it.
            await DialogService.OpenAsync<Loader>(string.Empty, null, new DialogOptions() { ShowTitle = false, Style = "min-height:auto;min-width:auto;width:auto", CloseDialogOnEsc = false });
        }

        /// <summary>
        /// Shows a toast with the given severity and texts. The Duration of 5000 means it stays for
        /// five seconds.
        /// </summary>
        private void NotificacionRol(NotificationSeverity severity, string summary, string detail) 
        {
            var data = new NotificationMessage
            {
                Severity = severity,
                Summary = summary,
                Detail = detail,
                Duration = 5000
            };

            NotificationService.Notify(data);
        }

        /// <summary>
        /// Opens a tooltip over the hovered button. Duration and Style are overwritten even when
        /// options are passed in, and the colour is inserted into the CSS, so "dodgerblue" produces
        /// "background-color: dodgerblue; ".
        /// </summary>
        void ShowTooltip(string mensaje, string color, ElementReference elementReference, TooltipOptions options = null)
        {
            var info = mensaje;
            if (options == null)
            {
                options = new TooltipOptions();
            }
            options.Duration = 1500;
            options.Style = "background-color: " + color + "; ";
            tooltipService.Open(elementReference, info, options);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The grid branch ends with the return below, so the loader markup renders only while
            // isReady is false.
            if (isReady)
            {
                builder.OpenComponent<RadzenCard>(0);
                builder.AddAttribute(1, "Class", "rz-my-12 rz-shadow-3 rz-mx-auto");
                builder.AddAttribute(2, "Style", "max-width: 1200px");
                builder.AddAttribute(3, "ChildContent", new RenderFragment(card =>
                {
                    card.OpenComponent<RadzenStack>(4);
                    card.AddAttribute(5, "Orientation", Orientation.Horizontal);
                    card.AddAttribute(6, "AlignItems", AlignItems.Center);
                    card.AddAttribute(7, "Gap", "10px");
                    card.AddAttribute(8, "class", "mt-dime onichan2 mb-4");
                    card.AddAttribute(9, "ChildContent", new RenderFragment(stack =>
                    {
                        stack.OpenComponent<RadzenButton>(10);
                        stack.AddAttribute(11, "ButtonStyle", ButtonStyle.Success);
                        stack.AddAttribute(12, "Icon", "add_circle_outline");
                        stack.AddAttribute(13, "Text", "Nuevo Rol");
                        // The "Nuevo Rol" button, wired to InsertaFila.
                        stack.AddAttribute(14, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, InsertaFila));
                        stack.CloseComponent();
                    }));
                    card.CloseComponent();

                    card.OpenComponent<RadzenCard>(16);
                    card.AddAttribute(17, "class", "rz-shadow-3 rz-border-radius-0 rz-p-0");
                    card.AddAttribute(18, "Style", "background-color: blueviolet;");
                    card.AddAttribute(19, "ChildContent", new RenderFragment(header =>
                    {
                        header.OpenComponent<RadzenText>(20);
                        header.AddAttribute(21, "TextStyle", TextStyle.DisplayH5);
                        header.AddAttribute(22, "class", "rz-color-on-primary-light");
                        header.AddAttribute(23, "Style", "text-align:center;");
                        header.AddAttribute(24, "ChildContent", new RenderFragment(texto =>
                        {
                            texto.AddMarkupContent(25, "<strong>Asignación de Rol</strong>");
                        }));
                        header.CloseComponent();
                    }));
                    card.CloseComponent();

                    card.OpenComponent<RadzenDataGrid<UsuarioRolDto>>(27);
                    // Passes the list instance current at render time. A reload assigns a new
                    // list, and the next render hands that new list to the grid.
                    card.AddAttribute(28, "Data", listaUsuarioRolDto);
                    card.AddAttribute(29, "GridLines", DataGridGridLines.Both);
                    card.AddAttribute(30, "AllowAlternatingRows", false);
                    card.AddAttribute(31, "AllowFiltering", false);
                    // Paging is on, with five rows per page.
                    card.AddAttribute(32, "AllowPaging", true);
                    card.AddAttribute(33, "PageSize", 5);
                    card.AddAttribute(34, "AllowSorting", false);
                    card.AddAttribute(35, "EditMode", editMode);
                    card.AddAttribute(36, "ColumnWidth", "50px");
                    card.AddAttribute(37, "EmptyText", "No hay data para mostrar");
                    // RowUpdate and RowCreate both go to CreaFila, so there is one save path for
                    // new and edited rows.
                    card.AddAttribute(38, "RowUpdate", EventCallback.Factory.Create<UsuarioRolDto>(this, CreaFila));
                    card.AddAttribute(39, "RowCreate", EventCallback.Factory.Create<UsuarioRolDto>(this, CreaFila));
                    card.AddAttribute(40, "Columns", new RenderFragment(columnas =>
                    {
                        columnas.OpenComponent<RadzenDataGridColumn<UsuarioRolDto>>(41);
                        columnas.AddAttribute(42, "Property", "IdRolEmpleado");
                        columnas.AddAttribute(43, "Title", "Id");
                        columnas.AddAttribute(44, "Width", "10px");
                        columnas.AddAttribute(45, "TextAlign", TextAlign.Center);
                        columnas.CloseComponent();

                        columnas.OpenComponent<RadzenDataGridColumn<UsuarioRolDto>>(47);
                        columnas.AddAttribute(48, "Property", "Usuario");
                        columnas.AddAttribute(49, "Title", "Nombre de Empleado");
                        columnas.AddAttribute(50, "Width", "50px");
                        columnas.AddAttribute(51, "TextAlign", TextAlign.Center);
                        columnas.CloseComponent();

                        columnas.OpenComponent<RadzenDataGridColumn<UsuarioRolDto>>(53);
                        columnas.AddAttribute(54, "Property", "NoEmpleado");
                        columnas.AddAttribute(55, "Title", "Número de Empleado");
                        columnas.AddAttribute(56, "Width", "30px");
                        columnas.AddAttribute(57, "TextAlign", TextAlign.Center);
                        // The editor shown for this column while its row is in edit mode.
                        columnas.AddAttribute(58, "EditTemplate", new RenderFragment<UsuarioRolDto>(fila => editor =>
                        {
                            // Min 100000 and max 999999 restrict the input to exactly six digits,
                            // which matches the "Max. 6 dígitos" hint rendered below it.
                            int minimo = 100000;
                            int maximo = 999999;
                            editor.OpenComponent<RadzenNumeric<int>>(59);
                            editor.AddAttribute(60, "Name", "NoEmpleado");
                            editor.AddAttribute(61, "ShowUpDown", false);
                            // Bound to numeroEditar, so this input is enabled only for a row
                            // opened by InsertaFila.
                            editor.AddAttribute(62, "Disabled", numeroEditar);
                            editor.AddAttribute(63, "Min", (decimal?)minimo);
                            editor.AddAttribute(64, "Max", (decimal?)maximo);
                            editor.AddAttribute(65, "Value", fila.NoEmpleado);
                            // Writes straight into the row object, which is where CreaFila later
                            // reads NoEmpleado from.
                            editor.AddAttribute(66, "ValueChanged", EventCallback.Factory.Create<int>(this, valor => fila.NoEmpleado = valor));
                            // The ValueExpression and the Name "NoEmpleado" are what the
                            // RadzenRequiredValidator below, whose Component is "NoEmpleado", uses
                            // to find and validate this input.
                            editor.AddAttribute(67, "ValueExpression", (Expression<Func<int>>)(() => fila.NoEmpleado));
                            editor.CloseComponent();
                            editor.AddMarkupContent(69, "<small style=\"color:blueviolet; display: block\">Max. 6 dígitos</small>");
                            editor.OpenComponent<RadzenRequiredValidator>(70);
                            editor.AddAttribute(71, "Text", "N´pumero es requerido");
                            editor.AddAttribute(72, "Component", "NoEmpleado");
                            editor.AddAttribute(73, "Popup", true);
                            editor.CloseComponent();
                        }));
                        columnas.CloseComponent();

                        columnas.OpenComponent<RadzenDataGridColumn<UsuarioRolDto>>(75);
                        columnas.AddAttribute(76, "Property", "NombreRol");
                        columnas.AddAttribute(77, "Title", "Rol Asignado");
                        columnas.AddAttribute(78, "Width", "40px");
                        columnas.AddAttribute(79, "TextAlign", TextAlign.Center);
                        columnas.AddAttribute(80, "EditTemplate", new RenderFragment<UsuarioRolDto>(fila => editor =>
                        {
                            editor.OpenComponent<RadzenDropDown<CatRolesPODto>>(81);
                            editor.AddAttribute(82, "Data", listaCatRolesPODto);
                            editor.AddAttribute(83, "TextProperty", "NombreRol");
                            editor.AddAttribute(84, "Style", "width: 170px;");
                            // The dropdown value is shared page state, set to the row's role when
                            // editing starts and cleared for a new row; the row saves only with a
                            // role picked.
                            editor.AddAttribute(85, "Value", catRolesPODto);
                            editor.AddAttribute(86, "ValueChanged", EventCallback.Factory.Create<CatRolesPODto>(this, valor => catRolesPODto = valor));
                            editor.AddAttribute(87, "ValueExpression", (Expression<Func<CatRolesPODto>>)(() => catRolesPODto));
                            // The validator below finds this dropdown by the name "Rol".
                            editor.AddAttribute(123, "Name", "Rol");
                            editor.CloseComponent();
                            editor.OpenComponent<RadzenRequiredValidator>(124);
                            editor.AddAttribute(125, "Text", "Rol es requerido");
                            editor.AddAttribute(126, "Component", "Rol");
                            editor.AddAttribute(127, "Popup", true);
                            editor.CloseComponent();
                        }));
                        columnas.CloseComponent();

                        columnas.OpenComponent<RadzenDataGridColumn<UsuarioRolDto>>(89);
                        columnas.AddAttribute(90, "Title", "Acciones");
                        columnas.AddAttribute(91, "Width", "30px");
                        columnas.AddAttribute(92, "TextAlign", TextAlign.Center);
                        // The normal cell holds only the edit button, which opens the row through
                        // EditaFila.
                        columnas.AddAttribute(93, "Template", new RenderFragment<UsuarioRolDto>(fila => acciones =>
                        {
                            acciones.OpenComponent<RadzenButton>(94);
                            acciones.AddAttribute(95, "Icon", "edit");
                            acciones.AddAttribute(96, "ButtonStyle", ButtonStyle.Info);
                            acciones.AddAttribute(97, "Variant", Variant.Flat);
                            acciones.AddAttribute(98, "Size", ButtonSize.Medium);
                            acciones.AddAttribute(99, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<MouseEventArgs, Task>(args => EditaFila(fila))));
                            acciones.AddEventStopPropagationAttribute(100, "onclick", true);
                            acciones.AddAttribute(101, "MouseEnter", EventCallback.Factory.Create<ElementReference>(this, args => ShowTooltip("Modificar", "dodgerblue", args)));
                            acciones.CloseComponent();
                        }));
                        // The cell shown while the row is in edit mode: the check button saves
                        // through GuardaFila and the close button cancels through EditaCancela.
                        columnas.AddAttribute(102, "EditTemplate", new RenderFragment<UsuarioRolDto>(fila => acciones =>
                        {
                            acciones.OpenComponent<RadzenButton>(103);
                            acciones.AddAttribute(104, "Icon", "check");
                            acciones.AddAttribute(105, "ButtonStyle", ButtonStyle.Success);
                            acciones.AddAttribute(106, "Variant", Variant.Flat);
                            acciones.AddAttribute(107, "Size", ButtonSize.Medium);
                            acciones.AddAttribute(108, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<MouseEventArgs, Task>(args => GuardaFila(fila))));
                            acciones.AddAttribute(109, "MouseEnter", EventCallback.Factory.Create<ElementReference>(this, args => ShowTooltip("Guardar", "Green", args)));
                            acciones.CloseComponent();

                            acciones.OpenComponent<RadzenButton>(111);
                            acciones.AddAttribute(112, "Icon", "close");
                            acciones.AddAttribute(113, "ButtonStyle", ButtonStyle.Light);
                            acciones.AddAttribute(114, "Variant", Variant.Flat);
                            acciones.AddAttribute(115, "Size", ButtonSize.Medium);
                            acciones.AddAttribute(116, "class", "my-1 ms-1");
                            acciones.AddAttribute(117, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, new Action<MouseEventArgs>(args => EditaCancela(fila))));
                            acciones.AddAttribute(118, "MouseEnter", EventCallback.Factory.Create<ElementReference>(this, args => ShowTooltip("Cancelar", "darkgrey", args)));
                            acciones.CloseComponent();
                        }));
                        columnas.CloseComponent();
                    }));
                    // Stores the grid instance so the handlers above can insert, edit, update and
                    // cancel rows.
                    card.AddComponentReferenceCapture(119, referencia => RolEmpleadoGrid = (RadzenDataGrid<UsuarioRolDto>)referencia);
                    card.CloseComponent();
                }));
                builder.CloseComponent();
                return;
            }

            // The loader branch, shown while isReady is false: either a list load is running or it
            // returned null.
            builder.OpenElement(120, "div");
            builder.AddAttribute(121, "class", "puff-in-center rz-p-4");
            // The same Loader component that ShowBusyDialog shows.
            builder.OpenComponent<Loader>(122);
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
