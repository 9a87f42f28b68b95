/*
 * Declares position catalog calls scoped by a selected CuentaProductoDto: listing all, requested
 * or plain positions, saving through one create-or-update call, deleting, and validating a
 * proposed category string. Each call takes a token and returns the raw HTTP response.
 */
using ControlRH.Shared.Dto;
using System.Net.Http;

namespace ControlRH.Client.Services;

public interface IServiceCatPuesto
{
    Task<HttpResponseMessage> getAllPuestosService(string Token, CuentaProductoDto selectedCuenta);
    Task<HttpResponseMessage> getPuestosSolicitadosService(string Token, CuentaProductoDto selectedCuenta);
    Task<HttpResponseMessage> createOrUpdatePuestoService(string Token, CatPuestoDto puesto);
    Task<HttpResponseMessage> validateCategoriaService(string Token, string _categoriapropuesta);
    Task<HttpResponseMessage> deletePuestoService(string Token, CatPuestoDto puesto);
    Task<HttpResponseMessage> getPuestosService(string Token, CuentaProductoDto selectedCuenta);
    
}
