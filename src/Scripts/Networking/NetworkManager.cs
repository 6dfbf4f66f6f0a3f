/*
 * Keeps one LiteNetLib client connection to the game server and routes its traffic: Send
 * serializes a request and registers its handlers with CommandProcessor, and OnNetworkReceive
 * decodes replies and hands them back to it. Disconnects, socket errors and unconnected messages
 * clear the peer, raise the matching event and call Init again, so the client keeps reconnecting.
 * Events are only dispatched when PollEvents is called, so the owner must call it regularly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LiteNetLib;
using LiteNetLib.Utils;
using Newtonsoft.Json;
using SharedLogic;
using UnityEngine;

namespace Networking
{
    public class NetworkManager : INetEventListener
    {
        public const short Version = 5;
        /// <summary>
        /// The public events start as empty lambdas, so they can be invoked without a null check
        /// unless a caller assigns null.
        /// </summary>
        public Action<DisconnectInfo> OnDisconnected = disconnectInfo => { };
        public Action<int> OnError = socketError => { };
        public Action<string> OnCommandFail = s => { };

        public Action<UnconnectedMessageType>
            OnReceiveUnconnected = messageType => { };

        private readonly NetManager _networkManager;
        private NetDataWriter _dataWriter;

        private NetPeer _netPeer;
        public static bool IsLittleEndian = BitConverter.IsLittleEndian;
        public static string ServerIp = "203.0.113.10";
        public static int ServerPort = 8092;

        public NetworkManager()
        {
            // The connection key string must match the server's for the handshake to succeed; up
            // to 45 connect attempts are made, and pings go out every 2000 ms.
            _networkManager = new NetManager(this, "raft")
            {
                MaxConnectAttempts = 45,
                PingInterval = 2000
            };
            _networkManager.Start();
        }

        public void Init()
        {
            _networkManager.Flush();
            _dataWriter = new NetDataWriter();
            IsConnected = false;
            var ip = ServerIp;
            var port = ServerPort;
            // An optional serverconfig.json in persistent data, with string keys "ip" and "port",
            // overrides the built-in endpoint. Both values are parsed before either is applied, so
            // a missing key or a bad port keeps the defaults.
            var configPath = Path.Combine(Application.persistentDataPath, "serverconfig.json");
            if (File.Exists(configPath))
            {
                try
                {
                    var text = File.ReadAllText(configPath);
                    var json = JsonConvert.DeserializeObject<Dictionary<string, string>>(text);
                    var jsonIp = json["ip"];
                    var jsonPort = int.Parse(json["port"]);
                    ip = jsonIp;
                    port = jsonPort;
                }
                catch (Exception e)
                {
                    Debug.LogError("Failed to deserialize serverconfig.json " + e);
                }
            }
            _netPeer = _networkManager.Connect(ip, port);
        }
        public ConnectionState GetConnectionState()
        {
            return _netPeer != null ? _netPeer.ConnectionState : ConnectionState.Disconnected;
        }
        public void PollEvents()
        {
            _networkManager.PollEvents();
        }
        public void Stop()
        {
            _networkManager.Stop();
        }

        public bool IsConnected { get; private set; }

        public void OnPeerConnected(NetPeer peer)
        {
            Debug.Log("SuccesfullConnected");
            IsConnected = true;
        }

        public void Send(CmdRequest data, Action<byte[]> callback, Action<ResponseStatus> errorCallback = null)
        {
            // Throws rather than queueing when there is no connected peer.
            if (_netPeer == null || _netPeer.ConnectionState != ConnectionState.Connected)
                throw new Exception("Try to send while not connected");
            _dataWriter.Reset();
            _dataWriter.Put(Serializer.Serialize(data));
            // Handlers are registered under data.Time before the packet goes out; a duplicate Time
            // makes Add throw here, so nothing is sent.
            CommandProcessor.AddCallBack(data.Time, callback);
            if (errorCallback != null)
                CommandProcessor.AddErrorHandler(data.Time, errorCallback);
            _netPeer.Send(_dataWriter, SendOptions.ReliableOrdered);
        }

        public void OnPeerDisconnected(NetPeer peer, DisconnectInfo disconnectInfo)
        {
            // Clearing the peer makes GetConnectionState report Disconnected until Init assigns a
            // new one.
            _netPeer = null;
            Debug.LogWarning("OnPeerDisconnected " + disconnectInfo.Reason);
            IsConnected = false;
            OnDisconnected(disconnectInfo);
            Init();
        }

        public void OnNetworkError(NetEndPoint endPoint, int socketErrorCode)
        {
            _netPeer = null;
            Debug.LogWarning("socket error" + socketErrorCode);
            IsConnected = false;
            OnError(socketErrorCode);
            Init();
        }

        public void OnNetworkReceive(NetPeer peer, NetDataReader reader)
        {
            // Packets shorter than 5 bytes are ignored without logging.
            if (reader.Data.Length < 5)
                return;
            try
            {
                var response = Serializer.Deserialize<CmdResponse>(reader.Data);

                CommandProcessor.Process(response);
            }
            catch (Exception e)
            {
                // Decode errors and unhandled responses are logged and passed to OnCommandFail
                // instead of escaping PollEvents.
                Debug.LogError(e);
                OnCommandFail(e.ToString());
            }
        }

        public void OnNetworkReceiveUnconnected(NetEndPoint remoteEndPoint, NetDataReader reader,
            UnconnectedMessageType messageType)
        {
            Debug.LogWarning(messageType);
            IsConnected = false;
            OnReceiveUnconnected(messageType);
            Init();
        }

        public int Latency { get; private set; }

        public void OnNetworkLatencyUpdate(NetPeer peer, int latency)
        {
            Latency = latency;
        }

        ~NetworkManager()
        {
            if (_networkManager == null)
                return;
            _networkManager.Stop();
        }
    }
}
