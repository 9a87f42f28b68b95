/*
 * Registers everything the WebAssembly client resolves: one HttpClient bound to the host's base
 * address, Radzen's UI services, browser local storage, and each API service interface with its
 * implementation. Every service is scoped, and in WebAssembly a scope lasts for the whole app. So
 * each service is effectively a single instance, and all of them share the one HttpClient.
 */
using ControlRH.Client.Services;
using ControlRH.Client.Services.Catálogos;

namespace ControlRH.Client;

/// <summary>
/// The client's service registrations: Program.cs and the tests both call this.
/// </summary>
public static class ClientServices
{
    /// <summary>
    /// Returns the same collection so calls can chain. Calling it twice adds duplicate
    /// registrations, and the last one added wins when a single instance is resolved.
    /// </summary>
    public static IServiceCollection AddControlRHClient(this IServiceCollection services, Uri baseAddress)
    {
        // Relative paths such as api/Activacion/createActivacion resolve against baseAddress. The
        // factory runs once per scope, which here means once for the app.
        services.AddScoped(sp => new HttpClient { BaseAddress = baseAddress });
        // Adds the services Radzen components need, such as dialogs, notifications and tooltips.
        services.AddRadzenComponents();
        // Registers the local-storage service that reads and writes the browser's local storage.
        services.AddBlazoredLocalStorage();
        // Each interface maps to one implementation. A component that injects an interface missing
        // from this list fails when it is created.
        services.AddScoped<IServiceActivaciones, ServiceActivaciones>();
        services.AddScoped<IServiceAutorizacion, ServiceAutorizacion>();
        services.AddScoped<IServiceCatAutorizaAdmin, ServiceCatAutorizaAdmin>();
        services.AddScoped<IServiceCatMotivoBaja, ServiceCatMotivoBaja>();
        services.AddScoped<IServiceCatPuesto, ServiceCatPuesto>();
        services.AddScoped<IServiceCatRoles, ServiceCatRoles>();
        services.AddScoped<IServiceCatTerminaciones, ServiceCatTerminaciones>();
        services.AddScoped<IServiceCatTipoBaja, ServiceCatTipoBaja>();
        services.AddScoped<IServiceCatTipoFacturacion, ServiceCatTipoFacturacion>();
        services.AddScoped<IServiceCatTipoNomina, ServiceCatTipoNomina>();
        services.AddScoped<IServiceCatTipoPosicion, ServiceCatTipoPosicion>();
        services.AddScoped<IServiceCliente, ServiceCliente>();
        services.AddScoped<IServiceClientesGenerales, ServiceClientesGenerales>();
        services.AddScoped<IServiceCuentaProducto, ServiceCuentaProducto>();
        services.AddScoped<IServiceCuentasGenerales, ServiceCuentasGenerales>();
        services.AddScoped<IServiceDashboard, ServiceDashboard>();
        services.AddScoped<IServiceDivision, ServiceDivision>();
        services.AddScoped<IServiceEmpresaPago, ServiceEmpresaPago>();
        services.AddScoped<IServiceEncuestaSalida, ServiceEncuestaSalida>();
        services.AddScoped<IServiceEvdaniaCats, ServiceEvdaniaCats>();
        services.AddScoped<IServiceGClave, ServiceGClave>();
        services.AddScoped<IServiceLogin, ServiceLogin>();
        services.AddScoped<IServicePeriodoFacturacion, ServicePeriodoFacturacion>();
        services.AddScoped<IServicePuestoActivacion, ServicePuestoActivacion>();
        services.AddScoped<IServiceReporteExcel, ServiceReporteExcel>();
        services.AddScoped<IServiceRolEmpleado, ServiceRolEmpleado>();
        services.AddScoped<IServiceSolicitudBaja, ServiceSolicitudBaja>();
        services.AddScoped<IServiceTipoContrato, ServiceTipoContrato>();
        services.AddScoped<IServiceUnidadNegocio, ServiceUnidadNegocio>();
        return services;
    }
}
