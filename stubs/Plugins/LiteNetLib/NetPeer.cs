// Stand-in for LiteNetLib (old API): LiteNetLib.NetPeer, handed on to a peer of the LiteNetLib package.
extern alias LiteNetLibPackage;

using System.Threading;
using Package = LiteNetLibPackage::LiteNetLib;

namespace LiteNetLib
{
    public class NetPeer
    {
        private readonly Package.NetPeer _peer;
        // The messages sent that the remote host has not yet acknowledged.
        private int _undelivered;

        private NetPeer(Package.NetPeer peer)
        {
            _peer = peer;
        }

        public ConnectionState ConnectionState
        {
            get
            {
                var state = _peer.ConnectionState;
                if ((state & Package.ConnectionState.Connected) != 0
                    || (state & Package.ConnectionState.EndPointChange) != 0)
                {
                    return ConnectionState.Connected;
                }
                if ((state & Package.ConnectionState.Outgoing) != 0)
                {
                    return ConnectionState.Outgoing;
                }
                if ((state & Package.ConnectionState.ShutdownRequested) != 0)
                {
                    return ConnectionState.ShutdownRequested;
                }
                return ConnectionState.Disconnected;
            }
        }

        public void Send(LiteNetLib.Utils.NetDataWriter dataWriter, SendOptions options)
        {
            Interlocked.Increment(ref _undelivered);
            _peer.SendWithDeliveryEvent(dataWriter.Writer, ToDeliveryMethod(options), this);
        }

        internal bool HasUndelivered
        {
            get { return Volatile.Read(ref _undelivered) > 0; }
        }

        internal void Delivered()
        {
            Interlocked.Decrement(ref _undelivered);
        }

        internal static NetPeer Wrap(Package.NetPeer peer)
        {
            if (peer == null)
            {
                return null;
            }
            var wrapper = peer.Tag as NetPeer;
            if (wrapper == null)
            {
                wrapper = new NetPeer(peer);
                peer.Tag = wrapper;
            }
            return wrapper;
        }

        /// <summary>
        /// Only ReliableOrdered is mapped to a package delivery method, so any other value throws.
        /// Old LiteNetLib's Send also takes the unreliable, sequenced and reliable-unordered
        /// options.
        /// </summary>
        private static Package.DeliveryMethod ToDeliveryMethod(SendOptions options)
        {
            switch (options)
            {
                case SendOptions.ReliableOrdered:
                    return Package.DeliveryMethod.ReliableOrdered;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(options), options, null);
            }
        }
    }
}
