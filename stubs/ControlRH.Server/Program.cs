// Stand-in for the missing ControlRH API server: the endpoints the client calls, on an in-memory
// store seeded from seed.json, and the host of the client's files.
using ControlRH.Server;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddSingleton(Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json")));

var app = builder.Build();

app.UseBlazorFrameworkFiles();
app.UseStaticFiles();

app.MapLogin();
app.MapAutorizacion();
app.MapActivacion();
app.MapRolEmpleado();
app.MapBajas();
app.MapEncuesta();
app.MapEstructura();
app.MapSolicitudCat();
app.MapVacantes();

app.MapFallbackToFile("index.html");

app.Run();
