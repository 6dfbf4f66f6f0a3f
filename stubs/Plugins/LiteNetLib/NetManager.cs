// Stand-in for LiteNetLib (old API): LiteNetLib.NetManager, handed on to the NetManager of the LiteNetLib package.
extern alias LiteNetLibPackage;

using Package = LiteNetLibPackage::LiteNetLib;

namespace LiteNetLib
{
    public class NetManager
    {
        private readonly Package.NetManager _manager;
        private readonly string _connectKey;

        public NetManager(INetEventListener listener, string connectKey)
        {
            _connectKey = connectKey;
            _manager = new Package.NetManager(new PackageListener(listener, connectKey));
        }

        public int MaxConnectAttempts
        {
            get { return _manager.MaxConnectAttempts; }
            set { _manager.MaxConnectAttempts = value; }
        }

        public int PingInterval
        {
            get { return _manager.PingInterval; }
            set { _manager.PingInterval = value; }
        }

        public bool Start()
        {
            return _manager.Start();
        }

        public void Flush()
        {
            _manager.TriggerUpdate();
        }

        public NetPeer Connect(string address, int port)
        {
            return NetPeer.Wrap(_manager.Connect(address, port, _connectKey));
        }

        public void PollEvents()
        {
            _manager.PollEvents();
        }

        public void Stop()
        {
            _manager.Stop();
        }
    }
}
