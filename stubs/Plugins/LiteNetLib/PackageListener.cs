// Stand-in for LiteNetLib (old API): turns the LiteNetLib package's events into the old INetEventListener callbacks.
extern alias LiteNetLibPackage;

using System.Net;
using System.Net.Sockets;
using Package = LiteNetLibPackage::LiteNetLib;

namespace LiteNetLib
{
    internal sealed class PackageListener : Package.INetEventListener
    {
        private readonly INetEventListener _listener;
        private readonly string _connectKey;

        public PackageListener(INetEventListener listener, string connectKey)
        {
            _listener = listener;
            _connectKey = connectKey;
        }

        public void OnPeerConnected(Package.NetPeer peer)
        {
            _listener.OnPeerConnected(NetPeer.Wrap(peer));
        }

        public void OnPeerDisconnected(Package.NetPeer peer, Package.DisconnectInfo disconnectInfo)
        {
            _listener.OnPeerDisconnected(NetPeer.Wrap(peer), new DisconnectInfo(disconnectInfo));
        }

        public void OnNetworkError(IPEndPoint endPoint, SocketError socketError)
        {
            // Unlike the old library, the sender's address is not passed on: the listener gets a
            // NetEndPoint built with no arguments.
            _listener.OnNetworkError(new NetEndPoint(), (int)socketError);
        }

        public void OnNetworkReceive(Package.NetPeer peer, Package.NetPacketReader reader, byte channelNumber,
            Package.DeliveryMethod deliveryMethod)
        {
            var data = reader.GetRemainingBytes();
            reader.Recycle();
            _listener.OnNetworkReceive(NetPeer.Wrap(peer), new LiteNetLib.Utils.NetDataReader(data));
        }

        public void OnNetworkReceiveUnconnected(IPEndPoint remoteEndPoint, Package.NetPacketReader reader,
            Package.UnconnectedMessageType messageType)
        {
            var data = reader.GetRemainingBytes();
            reader.Recycle();
            // Only a broadcast becomes DiscoveryRequest; every other type arrives as Default.
            var type = messageType == Package.UnconnectedMessageType.Broadcast
                ? UnconnectedMessageType.DiscoveryRequest
                : UnconnectedMessageType.Default;
            _listener.OnNetworkReceiveUnconnected(new NetEndPoint(),
                new LiteNetLib.Utils.NetDataReader(data), type);
        }

        public void OnNetworkLatencyUpdate(Package.NetPeer peer, int latency)
        {
            _listener.OnNetworkLatencyUpdate(NetPeer.Wrap(peer), latency);
        }

        public void OnMessageDelivered(Package.NetPeer peer, object userData)
        {
            ((NetPeer)userData).Delivered();
        }

        public void OnConnectionRequest(Package.ConnectionRequest request)
        {
            request.AcceptIfKey(_connectKey);
        }
    }
}
