namespace ControlRH.Shared.Dto.Autorizaciones;

public class AutorizaAdminDto
{
}
