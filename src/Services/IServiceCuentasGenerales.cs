using ControlRH.Shared.Dto;
using System.Net.Http;

namespace ControlRH.Client.Services;

/// <summary>
/// Declares listing general accounts under a selected general client, in a regular and an admin
/// variant, plus one create-or-update save; all take a token and return raw HTTP responses.
/// </summary>
public interface IServiceCuentasGenerales
{
    Task<HttpResponseMessage> getCuentasGeneralesService(string Token, CatClienteGeneralDto selectedClientGen);

    Task<HttpResponseMessage> getCuentasGeneralesAdminService(string Token, CatClienteGeneralDto selectedClientGen);

    Task<HttpResponseMessage> updateOrCreateCuentaGeneralService(string Token, CatCuentaGeneralDto _cuentaGen);
}
