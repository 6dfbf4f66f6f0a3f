// Stand-in for LiteNetLib (old API): LiteNetLib.INetEventListener, the six callbacks the game's client implements.
namespace LiteNetLib
{
    public interface INetEventListener
    {
        void OnPeerConnected(NetPeer peer);

        void OnPeerDisconnected(NetPeer peer, DisconnectInfo disconnectInfo);

        void OnNetworkError(NetEndPoint endPoint, int socketErrorCode);

        void OnNetworkReceive(NetPeer peer, LiteNetLib.Utils.NetDataReader reader);

        void OnNetworkReceiveUnconnected(NetEndPoint remoteEndPoint, LiteNetLib.Utils.NetDataReader reader,
            UnconnectedMessageType messageType);

        void OnNetworkLatencyUpdate(NetPeer peer, int latency);
    }
}
