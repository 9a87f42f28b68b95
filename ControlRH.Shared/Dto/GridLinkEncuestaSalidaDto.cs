namespace ControlRH.Shared.Dto;

public class GridLinkEncuestaSalidaDto
{
}
