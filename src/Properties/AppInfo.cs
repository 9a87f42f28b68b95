/*
 * Static settings read by ServiceLogin and sent with each login request.
 */
namespace ControlRH.Client.Properties
{
    public class AppInfo
    {
        public static string AppId { get; set; } = "YOUR-APP-ID";        
        public static bool dev { get; set; } = false;
        public AppInfo (){}
    }
}
