namespace ControlRH.Shared.Roles;

/// <summary>
/// Status ids of an activation's position (PuestoActivacionDto.IdCatEstatusPuestoActivacion).
/// </summary>
public enum PuestoActivacionEstatus
{
    Vacante = 1,
    Asignado = 5,
    SolicitudBaja = 10
}
