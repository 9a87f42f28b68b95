namespace ControlRH.Shared.Dto;

public class CatTerminacionSubMotivoDto
{
}
