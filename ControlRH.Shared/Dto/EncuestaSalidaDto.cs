namespace ControlRH.Shared.Dto;

public class EncuestaSalidaDto
{
}
