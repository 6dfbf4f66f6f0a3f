// Stand-in for LiteNetLib (old API): LiteNetLib.Utils.NetDataReader, the payload of a received packet.
namespace LiteNetLib.Utils
{
    public class NetDataReader
    {
        private readonly byte[] _data;

        internal NetDataReader(byte[] data)
        {
            _data = data;
        }

        public byte[] Data
        {
            get { return _data; }
        }
    }
}
