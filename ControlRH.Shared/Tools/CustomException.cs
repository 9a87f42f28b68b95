namespace ControlRH.Shared.Tools;

/// <summary>
/// A validation failure: Message tells the user what to do, CustomSource names the field.
/// </summary>
public class CustomException : Exception
{
    public string CustomSource { get; set; }

    public CustomException(string message, string customSource) : base(message)
    {
        CustomSource = customSource;
    }
}
