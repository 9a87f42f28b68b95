namespace ControlRH.Client.Components;

/// <summary>
/// The <c>IsNullOrEmpty()</c> the vacancy dialogs call on strings: Microsoft.IdentityModel.Tokens,
/// which they import for it, keeps its own internal.
/// </summary>
public static class StringExtensions
{
    public static bool IsNullOrEmpty(this string value) => string.IsNullOrEmpty(value);
}
