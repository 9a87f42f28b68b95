/*
 * Tests the employee role assignment page: the grid of user roles, adding a role in a new row,
 * inline editing, cancelling, and validation. Abrir renders the notification host before signing
 * in and opening the page. Tests that read notes must therefore call Abrir first, because
 * otherwise the field is null. Results are checked in the grid's data, in the server Store (via
 * RolDe and RolesEmpleado), and by signing in again to read permisosUsuario.IdCatRoles.
 */
using AngleSharp.Dom;
using Bunit;
using ControlRH.Client.Components;
using Pagina = ControlRH.Client.Pages.RolEmpleado.RolEmpleado;
using ControlRH.Server;
using ControlRH.Shared.Dto;
using Radzen.Blazor;
using Xunit;

namespace ControlRH.Tests;

public class RolEmpleadoTests : PageTest
{
    /// <summary>
    /// Set by Abrir and read by the tests that check notifications.
    /// </summary>
    IRenderedComponent<RadzenNotification> notes;

    async Task<IRenderedComponent<Pagina>> Abrir(string alias = "gestion")
    {
        notes = Render<RadzenNotification>();
        await SignIn(alias);
        var cut = RenderPage<Pagina>();
        // A seeded employee name in the markup shows that the grid data has loaded.
        cut.WaitForAssertion(() => Assert.Contains("Rosa Herrera Torres", cut.Markup));
        return cut;
    }

    static IElement Fila(IRenderedComponent<Pagina> cut, string texto) =>
        cut.FindAll("tbody tr").First(r => r.TextContent.Contains(texto));

    /// <summary>
    /// Clicks the first button in the element whose trimmed text equals the icon name exactly, so
    /// "check" and "close" are told apart.
    /// </summary>
    static void Boton(IElement donde, string icono) =>
        donde.QuerySelectorAll("button").First(b => b.TextContent.Trim() == icono).Click();

    static void EligeRol(IRenderedComponent<Pagina> cut, string rol)
    {
        IElement item = null;
        // The dropdown items can render late, so the search is retried and the click is made only
        // once an item is found.
        cut.WaitForAssertion(() => item = cut.FindAll(".rz-dropdown-item").First(i => i.TextContent.Trim() == rol));
        item.Click();
    }

    void NuevoRol(IRenderedComponent<Pagina> cut, int noEmpleado, string rol)
    {
        // The new editable row is expected as the first body row, where its check button is
        // clicked.
        cut.FindAll("button").First(b => b.TextContent.Contains("Nuevo Rol")).Click();
        cut.WaitForElement("input[name=NoEmpleado]").Change(noEmpleado.ToString());
        EligeRol(cut, rol);
        Boton(cut.Find("tbody tr"), "check");
    }

    [Fact]
    public async Task RolPorEmpleado_ListsTheAssignments()
    {
        var cut = await Abrir();

        Assert.Contains("Asignación de Rol", cut.Markup);
        Assert.Contains("Rh - Permiso total", Fila(cut, "1001").TextContent);
        // The grid starts with the seven seeded assignments.
        Assert.Equal(7, cut.FindComponent<RadzenDataGrid<UsuarioRolDto>>().Instance.Data.Count());
    }

    [Fact]
    public async Task RolPorEmpleado_EmpleadoNormal_SeesUnauthorized()
    {
        await SignIn("empleado");
        var cut = RenderPage<Pagina>();

        cut.WaitForAssertion(() => cut.FindComponent<Unauthorized>());
        Assert.DoesNotContain("Asignación de Rol", cut.Markup);
    }

    [Fact]
    public async Task NuevoRol_AssignsTheRole()
    {
        var cut = await Abrir();
        NuevoRol(cut, 100009, "Supervisor");

        notes.WaitForAssertion(() => Assert.Contains("Nuevo Rol asignado", notes.Markup));
        cut.WaitForAssertion(() =>
        {
            var fila = cut.FindComponent<RadzenDataGrid<UsuarioRolDto>>().Instance.Data.Single(r => r.NoEmpleado == 100009);
            Assert.Equal(("Ana Torres Molina", "Supervisor"), (fila.Usuario, fila.NombreRol));
        });
        // Signing in as the newly assigned user returns role id 3, the id the store gives the
        // Supervisor role in EditaRol_Cancel_LeavesTheRole.
        Assert.Equal(3, (await SignIn("atorres")).permisosUsuario.IdCatRoles);
    }

    [Fact]
    public async Task NuevoRol_EmployeeWithARole_SaysAlreadyAssigned()
    {
        // The store is locked while a role is added for the employee before the page opens, so the
        // new assignment has to be refused.
        lock (Store) Store.RolesEmpleado.Add(new RolEmpleado { IdRolEmpleado = 8, NoEmpleado = 100009, IdCatRoles = 7 });
        var cut = await Abrir();
        NuevoRol(cut, 100009, "Supervisor");

        notes.WaitForAssertion(() => Assert.Contains("El Usuario ya tiene un Rol asignado", notes.Markup));
        Assert.Equal(7, Store.RolDe(100009));
        // The refused assignment leaves the employee's role as it was and the count at eight: the
        // seven seeded rows plus the one added.
        Assert.Equal(8, Store.RolesEmpleado.Count);
    }

    [Fact]
    public async Task EditaRol_ChangesTheRole_ReadAtTheNextSignIn()
    {
        var cut = await Abrir();
        Boton(Fila(cut, "1003"), "edit");
        // Opening the edit row preselects the employee's current role in the dropdown.
        cut.WaitForAssertion(() => Assert.Equal("Supervisor", cut.FindComponent<RadzenDropDown<CatRolesPODto>>().Instance.Value is CatRolesPODto r ? r.NombreRol : null));
        EligeRol(cut, "Nómina");
        // The row in edit mode is found by the name it shows, and its check button saves the
        // change.
        Boton(Fila(cut, "Sofía"), "check");

        cut.WaitForAssertion(() => Assert.Contains("Nómina", Fila(cut, "1003").TextContent));
        // The new role id, 5, is read at the user's next sign-in.
        Assert.Equal(5, (await SignIn("supervisor")).permisosUsuario.IdCatRoles);
    }

    [Fact]
    public async Task EditaRol_Cancel_LeavesTheRole()
    {
        var cut = await Abrir();
        Boton(Fila(cut, "1003"), "edit");
        EligeRol(cut, "Nómina");
        Boton(Fila(cut, "Sofía"), "close");

        cut.WaitForAssertion(() => Assert.Contains("Supervisor", Fila(cut, "1003").TextContent));
        // Cancelling leaves both the grid and the store unchanged.
        Assert.Equal(3, Store.RolDe(1003));
    }

    [Fact]
    public async Task NuevoRol_SinElegirRol_PideElRol()
    {
        var cut = await Abrir();
        cut.FindAll("button").First(b => b.TextContent.Contains("Nuevo Rol")).Click();
        cut.WaitForElement("input[name=NoEmpleado]").Change("100009");

        Boton(cut.Find("tbody tr"), "check");

        // A missing role shows a validation message in the form and makes no request, so the
        // notification stays empty and the store keeps seven rows.
        cut.WaitForAssertion(() => Assert.Contains("Rol es requerido", cut.Markup));
        Assert.DoesNotContain("El Usuario ya tiene un Rol asignado", notes.Markup);
        Assert.Equal(7, Store.RolesEmpleado.Count);
    }
}
