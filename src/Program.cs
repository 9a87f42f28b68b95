/*
 * Starts the WebAssembly app. It mounts App at #app and the head outlet after head, registers the
 * client services against the host's base address, then runs until the page closes.
 */
using ControlRH.Client;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

builder.Services.AddControlRHClient(new Uri(builder.HostEnvironment.BaseAddress));

await builder.Build().RunAsync();
