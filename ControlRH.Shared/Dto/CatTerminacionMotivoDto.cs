namespace ControlRH.Shared.Dto;

public class CatTerminacionMotivoDto
{
}
