namespace ControlRH.Shared.Tools;

/// <summary>
/// A validation failure to show the user: Message says what is wrong, CustomSource which field.
/// </summary>
public class CustomException : Exception
{
    public string CustomSource { get; set; }

    public CustomException(string message) : base(message) { }

    public CustomException(string message, string customSource) : base(message) => CustomSource = customSource;
}
