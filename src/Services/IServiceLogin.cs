/*
 * Declares logging in with an alias and password, returning the raw HTTP response without a token.
 */
using System.Net.Http;

namespace ControlRH.Client.Services;

public interface IServiceLogin
{
    Task<HttpResponseMessage> LogIn(string alias, string psswd);
}
