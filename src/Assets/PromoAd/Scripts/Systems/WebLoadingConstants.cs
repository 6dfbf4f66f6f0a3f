/*
 * Joins an IP and a port into an http base address with a colon between them.
 */
namespace GALMEZA.CrossPromo
{
    public static class WebLoadingConstants
    {
        public static string GetServerIP(string ip, string port)
        {
            return "http://" + ip + ":" + port;
        }
    }
}
