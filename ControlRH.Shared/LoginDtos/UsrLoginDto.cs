namespace ControlRH.Shared.LoginDtos;

/// <summary>
/// The user name and password the sign-in form posts.
/// </summary>
public class UsrLoginDto
{
    public string userValue { get; set; }
    public string passwordValue { get; set; }
}
