using Bunit;
using ControlRH.Client;
using ControlRH.Client.Shared;
using ControlRH.Server;
using ControlRH.Shared.LoginDtos;
using ControlRH.Shared.Tools;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using System.Net;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ControlRH.Tests;

/// <summary>
/// Renders the client's real pages with Program.cs's registrations, talking to the stand-in
/// server in-process (a fresh store for every test).
/// </summary>
public abstract class PageTest : BunitContext
{
    protected readonly WebApplicationFactory<Store> Server = new();
    protected readonly HttpClient Http;

    /// <summary>
    /// Failures a test makes the server give: a request whose path starts with a key gets that status,
    /// or throws an HttpRequestException (a network failure) when the status is 0.
    /// </summary>
    protected readonly Dictionary<string, HttpStatusCode> Fallas = new();

    static PageTest() => DefaultWaitTimeout = TimeSpan.FromSeconds(10);

    protected PageTest()
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        Http = Server.CreateDefaultClient(new FallaHandler(Fallas));
        Services.AddControlRHClient(Http.BaseAddress);
        Services.AddScoped(_ => Http);
    }

    protected Store Store => Server.Services.GetRequiredService<Store>();

    protected NavigationManager Nav => Services.GetRequiredService<NavigationManager>();

    /// <summary>Signs in through the server and puts the answer where Login stores it.</summary>
    protected async Task<UsuarioPODto> SignIn(string alias, string password = "Clave123")
    {
        var answer = await Http.GetStringAsync($"Login/autorizacion?alias={alias}&password={password}&dev=False&idPrograma=YOUR-APP-ID");
        var usr = JsonConvert.DeserializeObject<UsuarioPODto>(JsonConvert.DeserializeObject<Response>(answer).Data.ToString());
        JSInterop.Setup<string>("localStorage.getItem", "Usr").SetResult(System.Text.Json.JsonSerializer.Serialize(usr));
        JSInterop.Setup<string>("localStorage.getItem", "SessionExpDateTime")
            .SetResult(System.Text.Json.JsonSerializer.Serialize(DateTime.Now.AddHours(8)));
        return usr;
    }

    /// <summary>Renders a page as the router does: inside the cascaded NewMainLayout.</summary>
    protected IRenderedComponent<T> RenderPage<T>(Action<ComponentParameterCollectionBuilder<T>> parameters = null) where T : IComponent =>
        Render<T>(p =>
        {
            p.AddCascadingValue(Layout);
            parameters?.Invoke(p);
        });

    protected readonly NewMainLayout Layout = new();

    sealed class FallaHandler(Dictionary<string, HttpStatusCode> fallas) : DelegatingHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var falla = fallas.FirstOrDefault(f => request.RequestUri.AbsolutePath.TrimStart('/').StartsWith(f.Key, StringComparison.OrdinalIgnoreCase));
            if (falla.Key is null) return await base.SendAsync(request, cancellationToken);
            // Answers later, as a server does, so that the page keeps its own order of events.
            await Task.Yield();
            if (falla.Value == 0) throw new HttpRequestException("sin conexión");
            return new HttpResponseMessage(falla.Value) { RequestMessage = request };
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing) Server.Dispose();
        base.Dispose(disposing);
    }
}
