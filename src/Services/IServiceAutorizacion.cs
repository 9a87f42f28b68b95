/*
 * Declares reading activation data for admin review, overall or for one user id, and authorizing
 * or rejecting it with a boolean result.
 */
using ControlRH.Shared.Dto;
using ControlRH.Shared.Dto.Autorizaciones;

namespace ControlRH.Client.Services;

public interface IServiceAutorizacion
{
    Task<List<DatosActivacionAdminDto>> LeeDatos();
    Task<List<DatosActivacionAdminDto>> LeeDatosDG(int idUsuario);
    Task<bool> Autoriza(AutorizaAdminDto autoriza);
    Task<bool> Rechaza(AutorizaAdminDto autoriza);
}
