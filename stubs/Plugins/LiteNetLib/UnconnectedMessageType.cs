// Stand-in for LiteNetLib (old API): LiteNetLib.UnconnectedMessageType, the kind of a message from an unconnected sender.
namespace LiteNetLib
{
    public enum UnconnectedMessageType
    {
        Default,
        DiscoveryRequest
    }
}
