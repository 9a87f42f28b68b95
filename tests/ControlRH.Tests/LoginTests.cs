/*
 * Tests the login form, the home page and the main layout. Sign-in is checked through its recorded
 * localStorage calls, with JS interop in loose mode, and through navigation history and
 * notifications. Other tests sign in through the server first and then check the role's menu, the
 * welcome text and the redirect to Login when there is no user or the session has expired. Opening
 * the login page removes the stored user and expiry.
 */
using Bunit;
using Bunit.TestDoubles;
using Index = ControlRH.Client.Pages.Home.Index;
using ControlRH.Client.Pages;
using ControlRH.Client.Pages.LogIn;
using ControlRH.Client.Shared;
using Microsoft.AspNetCore.Components;
using Radzen.Blazor;
using Xunit;

namespace ControlRH.Tests;

public class LoginTests : PageTest
{
    /// <summary>
    /// Fills both inputs by their name attributes; the test still has to submit the form.
    /// </summary>
    IRenderedComponent<Login> RenderLogin(string usuario, string password)
    {
        var cut = Render<Login>();
        cut.Find("input[name=Usuario]").Change(usuario);
        cut.Find("input[name=Password]").Change(password);
        return cut;
    }

    [Fact]
    public void SignIn_StoresTheUserAndGoesHome()
    {
        var notes = Render<RadzenNotification>();
        var cut = RenderLogin("nomina", "Clave123");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains("Acceso Concedido", cut.Markup));
        notes.WaitForAssertion(() => Assert.Contains("Nomina", notes.Markup));
        // Navigation to "/" comes after the success message, with no render to wait for, so the
        // navigation history is polled for up to five seconds.
        Assert.True(SpinWait.SpinUntil(() => ((BunitNavigationManager)Nav).History.Any(h => h.Uri == "/"), 5000));
        // The first argument of each setItem call is the key, and both session keys must have been
        // written.
        var stored = JSInterop.Invocations["localStorage.setItem"].Select(i => i.Arguments[0]).ToList();
        Assert.Contains("Usr", stored);
        Assert.Contains("SessionExpDateTime", stored);
    }

    [Fact]
    public void LeavingTheUserBox_FocusesThePasswordOnlyWhileItIsMasked_AndSignInWorksShown()
    {
        var cut = Render<Login>();
        // Focus calls are recorded with an ElementReference, so the masked input is identified by
        // its element id.
        var enmascarada = cut.FindComponent<RadzenPassword>().Instance.Element.Id;
        int Enfoques() => JSInterop.Invocations["Blazor._internal.domWrapper.focus"].Count(i => ((ElementReference)i.Arguments[0]).Id == enmascarada);
        cut.Find("input[name=Usuario]").Change("nomina");
        // Leaving the user box while the password is masked moves focus to the password once.
        Assert.Equal(1, Enfoques());

        cut.FindAll("button").Single(b => b.TextContent.Contains("visibility")).Click();
        cut.Find("input[name=Usuario]").Change("nomina");
        // After the visibility toggle the count stays at one, so no focus is moved while the
        // password is shown.
        Assert.Equal(1, Enfoques());
        // The shown password input has no name attribute, which is why this selector finds it.
        cut.WaitForElement("input:not([name])").Change("Clave123");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains("Acceso Concedido", cut.Markup));
    }

    [Fact]
    public void SignIn_WrongPassword_SaysUserNotFound()
    {
        var cut = RenderLogin("nomina", "otra");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains("Usuario no encontrado", cut.Markup));
        // A failed sign-in must not write anything to localStorage.
        Assert.DoesNotContain("localStorage.setItem", JSInterop.Invocations.Select(i => i.Identifier));
    }

    [Fact]
    public void SignIn_EmptyFields_SaysIncomplete()
    {
        var notes = Render<RadzenNotification>();
        var cut = Render<Login>();
        cut.Find("form").Submit();

        notes.WaitForAssertion(() => Assert.Contains("Campos incompletos", notes.Markup));
    }

    [Fact]
    public void Login_SignsTheStoredUserOut()
    {
        Render<Login>();

        var removed = JSInterop.Invocations["localStorage.removeItem"].Select(i => i.Arguments[0]).ToList();
        // Exactly these two keys are removed, in this order.
        Assert.Equal(new object[] { "Usr", "SessionExpDateTime" }, removed);
    }

    [Fact]
    public async Task Home_WelcomesTheSignedInUser()
    {
        await SignIn("gestion");
        var cut = RenderPage<Index>();

        cut.WaitForAssertion(() =>
        {
            Assert.Contains("gestion", cut.Markup);
            Assert.Contains("Bienvenido a ControlRH Web", cut.Markup);
        });
        Assert.Equal("Inicio", Layout.HeadBarTitle);
    }

    [Fact]
    public void Home_WithoutUser_GoesToLogin()
    {
        var cut = RenderPage<Index>();

        cut.WaitForAssertion(() => Assert.EndsWith("/Login", Nav.Uri));
    }

    [Fact]
    public async Task Layout_ShowsTheMenuOfTheRole()
    {
        await SignIn("nomina");
        // Renders the layout directly with a small body fragment, so only its menu is under test.
        var cut = Render<NewMainLayout>(p => p.Add(l => l.Body, (RenderFragment)(b => b.AddContent(0, "cuerpo"))));

        // The full ordered list of menu texts for this role, including LogOut.
        cut.WaitForAssertion(() => Assert.Equal(new[] { "Inicio", "Dashboard", "Autorización", "Solicitud Categoria", "Bajas Realizadas", "LogOut" },
            cut.FindComponents<RadzenPanelMenuItem>().Select(i => i.Instance.Text)));
    }

    [Fact]
    public async Task Template_ShowsItsTitleCardAndLogo()
    {
        await SignIn("empleado");
        var cut = RenderPage<TemplatePage>();

        cut.WaitForAssertion(() =>
        {
            Assert.Contains("TITULO", cut.Markup);
            Assert.Contains("Images/cosmicLogo.png", cut.Markup);
        });
    }

    [Fact]
    public async Task Layout_ExpiredSession_GoesToLogin()
    {
        await SignIn("empleado");
        // After SignIn stored an expiry eight hours ahead, this setup answers the expiry key with
        // a time one minute in the past.
        JSInterop.Setup<string>("localStorage.getItem", "SessionExpDateTime")
            .SetResult(System.Text.Json.JsonSerializer.Serialize(DateTime.Now.AddMinutes(-1)));
        var notes = Render<RadzenNotification>();
        Render<NewMainLayout>(p => p.Add(l => l.Body, (RenderFragment)(b => b.AddContent(0, "cuerpo"))));

        // The layout checks the expiry every 37 seconds.
        notes.WaitForAssertion(() => Assert.Contains("Sesión Caducada", notes.Markup), TimeSpan.FromSeconds(45));
        // The redirect to Login follows the notification, so the URI is polled.
        Assert.True(SpinWait.SpinUntil(() => Nav.Uri.EndsWith("/Login"), 5000));
    }
}
