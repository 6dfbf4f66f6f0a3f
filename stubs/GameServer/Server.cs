// Stand-in for the game's server: answers the current client's commands over LiteNetLib on 127.0.0.1.
// It issues tokens, tells its time, keeps each player's save by token and applies the deltas sent to it.
extern alias LiteNetLibPackage;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using ConcreteSharedLogic.src;
using LiteNetLibPackage::LiteNetLib;
using Networking;
using SharedLogic;
using SharedLogic.Core;

namespace GameServer
{
    public sealed class Server
    {
        // The connection key of the game's NetworkManager.
        private const string ConnectionKey = "raft";
        private static readonly byte[] NoData = new byte[0];

        private readonly EventBasedNetListener _listener = new EventBasedNetListener();
        private readonly NetManager _manager;
        private readonly Dictionary<string, PlayerRecord> _players = new Dictionary<string, PlayerRecord>();
        private readonly short _version;
        private readonly TimeSpan _clockOffset;

        public Server(short version, TimeSpan clockOffset)
        {
            _version = version;
            _clockOffset = clockOffset;
            _listener.ConnectionRequestEvent += request => request.AcceptIfKey(ConnectionKey);
            _listener.PeerDisconnectedEvent += OnPeerDisconnected;
            _listener.NetworkReceiveEvent += OnReceive;
            // Events come on the server's own thread, one at a time.
            _manager = new NetManager(_listener) { UnsyncedEvents = true };
        }

        public int Port
        {
            get { return _manager.LocalPort; }
        }

        // Port 0 takes a free port.
        public void Start(int port)
        {
            if (!_manager.Start(IPAddress.Loopback, IPAddress.IPv6Loopback, port))
            {
                throw new InvalidOperationException("The server can't listen on port " + port);
            }
        }

        public void Stop()
        {
            _manager.Stop();
        }

        private void OnPeerDisconnected(NetPeer peer, DisconnectInfo info)
        {
            foreach (var player in _players.Values)
            {
                if (player.Game == peer)
                {
                    player.Game = null;
                }
            }
        }

        private void OnReceive(NetPeer peer, NetPacketReader reader, byte channel, DeliveryMethod deliveryMethod)
        {
            var bytes = reader.GetRemainingBytes();
            reader.Recycle();
            try
            {
                var request = Serializer.Deserialize<CmdRequest>(bytes);
                var response = new CmdResponse { Time = request.Time, Token = request.Token, Version = _version, Command = request.Command, Data = NoData };
                try
                {
                    response.Status = Answer(peer, request, ref response);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine($"{request.Command}: {e.Message}");
                    response.Status = ResponseStatus.BadCommand;
                }

                Console.WriteLine($"{request.Command}: {response.Status}");
                peer.Send(Serializer.Serialize(response), DeliveryMethod.ReliableOrdered);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Unreadable request: " + e.Message);
            }
        }

        private ResponseStatus Answer(NetPeer peer, CmdRequest request, ref CmdResponse response)
        {
            if (request.Version != _version)
            {
                return ResponseStatus.BadVersion;
            }

            switch (request.Command)
            {
                case CommandsCodes.Registration:
                    var token = Guid.NewGuid().ToString("N");
                    _players[token] = new PlayerRecord { Game = peer };
                    response.Token = token;
                    response.Data = Serializer.Serialize(token);
                    return ResponseStatus.Success;
                case CommandsCodes.GetTime:
                    response.Data = BitConverter.GetBytes((DateTime.UtcNow + _clockOffset).Ticks);
                    return ResponseStatus.Success;
            }

            PlayerRecord player;
            if (string.IsNullOrEmpty(request.Token) || !_players.TryGetValue(request.Token, out player))
            {
                return ResponseStatus.BadToken;
            }

            // The game that loads the player takes the token; the game it took it from may no longer save.
            if (request.Command == CommandsCodes.GetSave)
            {
                player.Game = peer;
                if (player.Save != null)
                {
                    response.Data = Serializer.Serialize(new StructSaveData(Serializer.Serialize(player.Save), player.SaveHash));
                }
                return ResponseStatus.Success;
            }

            if (player.Game != null && player.Game != peer)
            {
                return ResponseStatus.OtherGameStarted;
            }

            player.Game = peer;
            switch (request.Command)
            {
                case CommandsCodes.SetSave:
                    var sent = Serializer.Deserialize<StructSaveData>(request.Data);
                    return Keep(player, Serializer.Deserialize<SaveData>(sent.DataByteArray), sent.DataHash);
                case CommandsCodes.SetSaveDelta:
                    return ApplyDelta(player, Serializer.Deserialize<SaveDeltaStruct>(request.Data));
                default:
                    return ResponseStatus.BadCommand;
            }
        }

        // The changed states go onto the save whose hash the delta names; the result must have the hash the client names.
        private static ResponseStatus ApplyDelta(PlayerRecord player, SaveDeltaStruct delta)
        {
            if (player.Save == null || player.SaveHash != delta.HashAppliedTo)
            {
                return ResponseStatus.BadCommand;
            }

            var save = new SaveData { _savedSates = new ConcurrentDictionary<int, byte[]>(player.Save._savedSates) };
            foreach (var state in Serializer.Deserialize<SaveData>(delta.Data)._savedSates)
            {
                save._savedSates[state.Key] = state.Value;
            }
            return Keep(player, save, delta.OwnHash);
        }

        private static ResponseStatus Keep(PlayerRecord player, SaveData save, int hash)
        {
            if (save.ComputeHash() != hash)
            {
                return ResponseStatus.BadCommand;
            }

            player.Save = save;
            player.SaveHash = hash;
            return ResponseStatus.Success;
        }
    }
}
