// Stand-in for LiteNetLib (old API): LiteNetLib.NetManager, handed on to the NetManager of the LiteNetLib package.
// Only this machine is reachable: a connection to any other address than 127.0.0.1 or localhost fails, as with no network.
extern alias LiteNetLibPackage;

using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Threading;
using Package = LiteNetLibPackage::LiteNetLib;

namespace LiteNetLib
{
    public class NetManager
    {
        // How long a stop waits for the messages sent to be delivered.
        private const int StopDeliveryTimeoutMs = 1000;

        private readonly Package.NetManager _manager;
        private readonly string _connectKey;

        public NetManager(INetEventListener listener, string connectKey)
        {
            _connectKey = connectKey;
            // Deliveries are counted on the package's own thread, so that a stop can wait for them.
            _manager = new Package.NetManager(new PackageListener(listener, connectKey)) { UnsyncedDeliveryEvent = true };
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

        // No peer for another machine: nothing is sent there and nothing connects.
        public NetPeer Connect(string address, int port)
        {
            IPAddress ip;
            if (address != "localhost" && !(IPAddress.TryParse(address, out ip) && IPAddress.IsLoopback(ip)))
            {
                return null;
            }
            return NetPeer.Wrap(_manager.Connect(address, port, _connectKey));
        }

        public void PollEvents()
        {
            _manager.PollEvents();
        }

        // A graceful stop: the messages sent go out and are delivered (or the time for it runs out) before the peers are disconnected.
        public void Stop()
        {
            var peers = new List<Package.NetPeer>();
            _manager.GetConnectedPeers(peers);
            var clock = Stopwatch.StartNew();
            while (peers.Exists(peer => NetPeer.Wrap(peer).HasUndelivered) && clock.ElapsedMilliseconds < StopDeliveryTimeoutMs)
            {
                _manager.TriggerUpdate();
                Thread.Sleep(1);
            }
            _manager.Stop();
        }
    }
}
