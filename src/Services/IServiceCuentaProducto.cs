/*
 * Declares listing product accounts under a selected general account, in a regular and an admin
 * variant, plus one create-or-update save; all take a token and return raw HTTP responses.
 */
using ControlRH.Shared.Dto;
using System.Net.Http;

namespace ControlRH.Client.Services;

public interface IServiceCuentaProducto
{
    Task<HttpResponseMessage> getCuentasProductosService(string Token,CatCuentaGeneralDto selectedCuentaGeneral);

    Task<HttpResponseMessage> getCuentasProductosAdminService(string Token, CatCuentaGeneralDto selectedCuentaGeneral);
    Task<HttpResponseMessage> updateOrCreateCuentaProductoService(string Token, CuentaProductoDto _cuentaProd);
}
