// Stand-in for LiteNetLib (old API): LiteNetLib.NetEndPoint, the address of a remote host (the game reads nothing of it).
namespace LiteNetLib
{
    public class NetEndPoint
    {
        internal NetEndPoint()
        {
        }
    }
}
