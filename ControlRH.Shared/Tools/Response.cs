namespace ControlRH.Shared.Tools;

/// <summary>
/// The envelope every API answer comes in; callers re-parse Data.ToString().
/// </summary>
public class Response
{
    public bool Success { get; set; }
    public string Message { get; set; }
    public object Data { get; set; }
}
