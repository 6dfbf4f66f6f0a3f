/*
 * Immutable address and port; BillingVerificator opens a TcpClient to these values for each
 * request it sends.
 */
namespace Dev.ConferenceCall.ADNUtilities
{
    /// <summary>
    /// Where a server listens.
    /// </summary>
    public sealed class ConnectionInfo
    {
        public readonly string IPAdress;
        public readonly int Port;

        public ConnectionInfo(string ipAdress, int port)
        {
            IPAdress = ipAdress;
            Port = port;
        }
    }
}
