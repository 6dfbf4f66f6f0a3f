// Stand-in for LiteNetLib (old API): LiteNetLib.SendOptions, how a packet is delivered.
namespace LiteNetLib
{
    public enum SendOptions
    {
        ReliableOrdered
    }
}
