using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using OldGameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The older version's server commands, sent by NetworkController to the stand-in server on loopback.
    [Collection("Engine")]
    public class OldServerTests : IDisposable
    {
        private readonly GameServer _server;
        private readonly string _configPath = Path.Combine(Application.persistentDataPath, "gameserver.json");
        private readonly NetworkController _network;
        private readonly List<CommandProcessor.ERROR_CODE> _errors = new List<CommandProcessor.ERROR_CODE>();

        public OldServerTests()
        {
            EngineLoop.Reset();
            _server = new GameServer(GameContent.Load(Path.Combine(AppContext.BaseDirectory, "content.json")));
            _server.Start(0);
            File.WriteAllText(_configPath, "{\"ip\": \"127.0.0.1\", \"port\": \"" + _server.Port + "\"}");
            _network = new GameObject("NetworkController").AddComponent<NetworkController>();
            _network.RatingConnect();
            _network.RatingSever.OnCommandError += (command, error) => _errors.Add(error);
        }

        public void Dispose()
        {
            _network.RatingSever.Close();
            _server.Dispose();
            File.Delete(_configPath);
        }

        // Runs frames until the replies have come in.
        private void RunUntil(Func<bool> done)
        {
            for (int i = 0; i < 1000 && !done(); i++)
            {
                EngineLoop.Frame();
                Thread.Sleep(1);
            }
            Assert.True(done());
        }

        private string SignIn()
        {
            _network.Authorization();
            RunUntil(() => _network.AccountTokenReady);
            return _network.AccountToken;
        }

        [Fact]
        public void AnAccountIsCreatedForTheDeviceAndItsTokenComesBack()
        {
            Assert.True(_network.RatingSever.IsConnected);
            string token = SignIn();

            Assert.False(string.IsNullOrEmpty(token));
            Assert.Equal(token, SignIn());
        }
    }
}
