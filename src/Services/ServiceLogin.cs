/*
 * Sends an alias and password to the login route and returns the raw response, without setting a
 * bearer header.
 */
using System.Net.Http.Json;
using ControlRH.Shared.Dto;
using Newtonsoft.Json;

namespace ControlRH.Client.Services
{
    public class ServiceLogin : IServiceLogin
    {
        private readonly HttpClient _HttpClient;

        public ServiceLogin(HttpClient httpClient){
            _HttpClient = httpClient;
        }
        public async Task<HttpResponseMessage> LogIn(string username, string password)
        {
            // Null values become empty strings and EscapeDataString turns "a b" into a%20b. The
            // dev flag prints as True or False, and AppId is appended unescaped.
            return await _HttpClient.GetAsync("Login/autorizacion?alias=" + Uri.EscapeDataString(username ?? "") + "&password=" + Uri.EscapeDataString(password ?? "") + "&dev=" + Properties.AppInfo.dev.ToString() + "&idPrograma=" + Properties.AppInfo.AppId);
        }
    }
}
