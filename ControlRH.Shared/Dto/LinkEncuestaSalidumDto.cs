namespace ControlRH.Shared.Dto;

public class LinkEncuestaSalidumDto
{
}
