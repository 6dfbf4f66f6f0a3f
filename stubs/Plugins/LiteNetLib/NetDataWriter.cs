// Stand-in for LiteNetLib (old API): LiteNetLib.Utils.NetDataWriter, handed on to the LiteNetLib package's writer.
extern alias LiteNetLibPackage;

using PackageUtils = LiteNetLibPackage::LiteNetLib.Utils;

namespace LiteNetLib.Utils
{
    public class NetDataWriter
    {
        private readonly PackageUtils.NetDataWriter _writer = new PackageUtils.NetDataWriter();

        internal PackageUtils.NetDataWriter Writer
        {
            get { return _writer; }
        }

        public void Reset()
        {
            _writer.Reset();
        }

        public void Put(byte[] data)
        {
            _writer.Put(data);
        }
    }
}
