namespace ControlRH.Shared.Dto;

/// <summary>
/// Role ids (permisosUsuario.IdCatRoles) allowed to request a termination.
/// </summary>
public enum EnTipoRol
{
    SuperUsuario = 1,
    Gerente = 2,
    Analista = 3,
    Reclutador = 4,
    Comprador = 7
}
