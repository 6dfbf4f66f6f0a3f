// Stand-in for LiteNetLib (old API): LiteNetLib.ConnectionState, the state of a peer.
namespace LiteNetLib
{
    public enum ConnectionState
    {
        Outgoing,
        Connected,
        ShutdownRequested,
        Disconnected
    }
}
