/*
 * Runs the full game against a local server on loopback and checks registration, clock sync, saves
 * and deltas, and the fallbacks to the local save. StartServer starts a server on a free port and
 * writes its address into the config the game reads. StartGame rebuilds the game as a reload does.
 * RunUntil pumps engine frames until a condition holds or ten seconds pass. The constructor and
 * Dispose clear singletons, the engine loop, the save file and the token, so each test starts with
 * no player.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ConcreteSharedLogic.src;
using GameServer;
using Core;
using LiteNetLib;
using Networking;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using ConcreteSharedLogic.Modules;
using SharedLogic.SharedLogic.src.Core;
using SimpleUI.YesNoDialog;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The game against the stand-in server on loopback, found through serverconfig.json.
    [Collection("Engine")]
    public class NetworkTests : IDisposable
    {
        /// <summary>
        /// The game looks up the server address in this file under the persistent data path.
        /// </summary>
        private static readonly string ConfigPath = Path.Combine(Application.persistentDataPath, "serverconfig.json");
        /// <summary>
        /// Left null by tests that never start a server; Dispose checks for this before stopping
        /// it.
        /// </summary>
        private Server _server;

        public NetworkTests()
        {
            SingletonMonoBehaviours.DestroyAll();
            EngineLoop.Reset();
            File.Delete(UnitySharedLogic.SavePath);
            // An empty token makes the next start register as a new player.
            TokenManager.Token = string.Empty;
        }

        public void Dispose()
        {
            SingletonMonoBehaviours.DestroyAll();
            EngineLoop.Reset();
            File.Delete(ConfigPath);
            File.Delete(UnitySharedLogic.SavePath);
            TokenManager.Token = string.Empty;
            // Stops a hosted game that a test may have left running.
            StopHost();
            if (_server != null)
            {
                _server.Stop();
            }
        }

        private void StartServer(short version, TimeSpan clockOffset = default(TimeSpan))
        {
            _server = new Server(version, clockOffset);
            // Port 0 lets the system pick a free port. The config is written only after Start, so
            // that _server.Port is known.
            _server.Start(0);
            File.WriteAllText(ConfigPath, "{\"ip\": \"127.0.0.1\", \"port\": \"" + _server.Port + "\"}");
        }

        // Starts the game anew, as a full reload does, and runs frames until its logic has started.
        private static UnitySharedLogic StartGame()
        {
            SingletonMonoBehaviours.DestroyAll();
            EngineLoop.Reset();
            var logic = UnitySharedLogic.Instance;
            RunUntil(() => logic.IsInitialized);
            return logic;
        }

        // The player travels, and the game saves and waits for the server's answer.
        private static void TravelAndSave(UnitySharedLogic logic, int travels)
        {
            logic.SharedLogic.Get<StatisticModule>().StoreStatitic(ActionType.Travel, "Island_1", travels);
            SaveToServer(logic);
        }

        private static void SaveToServer(UnitySharedLogic logic)
        {
            logic.Save();
            // Logic.Save only begins the send. The private _saveSending flag, read through
            // reflection, stays true until the server has answered.
            RunUntil(() => !GetField<bool>(logic, "_saveSending"));
        }

        private static int Travels(UnitySharedLogic logic)
        {
            return logic.SharedLogic.Get<StatisticModule>().GetStatisticCount(ActionType.Travel, "Island_1");
        }

        private static void RunUntilScene(string sceneName)
        {
            RunUntil(() => SceneManager.GetActiveScene().name == sceneName);
        }

        private static void RunUntil(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            // A cap of 10,000 ms keeps a hung condition from blocking the run. The 1 ms sleep
            // gives the network threads time between frames.
            while (!done() && clock.ElapsedMilliseconds < 10000)
            {
                EngineLoop.Frame();
                Thread.Sleep(1);
            }
            // Checks the condition once more, so a timeout fails the test instead of passing
            // silently.
            Assert.True(done());
        }

        [Fact]
        public void A_new_player_registers_and_keeps_the_token_over_a_restart()
        {
            StartServer(NetworkManager.Version);
            StartGame();
            var token = TokenManager.Token;
            Assert.False(string.IsNullOrEmpty(token));
            // A registered player keeps working against the server instead of the local state.
            Assert.False(UnitySharedLogic.UseLocalState);

            StartGame();
            Assert.Equal(token, TokenManager.Token);
            Assert.False(UnitySharedLogic.UseLocalState);
        }

        [Fact]
        public void The_game_time_follows_the_server_clock()
        {
            StartServer(NetworkManager.Version, TimeSpan.FromHours(5));
            StartGame();

            // Both sides are in milliseconds. With a five-hour offset, the game clock should lead
            // by 18,000,000 ms, give or take 2000 ms.
            var ahead = SharedTime.GetTimestamp() - DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
            Assert.InRange(ahead, TimeSpan.FromHours(5).TotalMilliseconds - 2000, TimeSpan.FromHours(5).TotalMilliseconds + 2000);
        }

        [Fact]
        public void A_save_and_then_a_delta_sent_to_the_server_come_back_after_the_local_save_is_gone()
        {
            StartServer(NetworkManager.Version);
            TravelAndSave(StartGame(), 1);

            // Loaded from the server, the game sends only what changed.
            TravelAndSave(StartGame(), 2);

            File.Delete(UnitySharedLogic.SavePath);
            // One travel from the first save plus two from the delta makes 3. With the local file
            // deleted, that count can only come from the server.
            Assert.Equal(3, Travels(StartGame()));
        }

        [Fact]
        public void The_game_started_as_the_host_starts_it_reaches_home_location_and_keeps_its_save_on_the_server()
        {
            StartServer(NetworkManager.Version);
            StartHost();
            RunUntilScene(SceneNames.HomeScene);
            var logic = UnitySharedLogic.Instance;
            Assert.False(UnitySharedLogic.UseLocalState);
            logic.SharedLogic.Get<ExperienceModule>().AddExp(120);
            SaveToServer(logic);

            StopHost();
            // Only the server's copy is left for the second hosted start.
            File.Delete(UnitySharedLogic.SavePath);
            StartHost();
            RunUntilScene(SceneNames.HomeScene);
            Assert.False(UnitySharedLogic.UseLocalState);
            // The 120 experience points saved before the stop come back from the server.
            Assert.Equal(120f, UnitySharedLogic.Instance.SharedLogic.Get<ExperienceModule>().GetXP());
        }

        [Fact]
        public void The_save_made_on_quitting_reaches_the_server_and_the_next_start_has_it()
        {
            StartServer(NetworkManager.Version);
            StartHost();
            RunUntilScene(SceneNames.HomeScene);
            var logic = UnitySharedLogic.Instance;
            SaveToServer(logic);
            var money = logic.SharedLogic.Get<MoneyModule>().GetMoneyAmount();
            logic.SharedLogic.Get<MoneyModule>().AddMoney(20);
            // This save is still in flight when the second 20 coins are added.
            logic.Save();
            logic.SharedLogic.Get<MoneyModule>().AddMoney(20);

            // The player closes the game, as the host does at its end, while the server's answer to the save before is awaited.
            Application.Quit();
            // One frame lets the quit handling run. The next start expects both additions of 20,
            // so the save made on quitting carried the second one.
            EngineLoop.Frame();

            StartHost();
            RunUntilScene(SceneNames.HomeScene);
            Assert.False(UnitySharedLogic.UseLocalState);
            Assert.Equal(money + 40, UnitySharedLogic.Instance.SharedLogic.Get<MoneyModule>().GetMoneyAmount());
        }

        [Fact]
        public void A_client_of_another_version_is_told_so_and_stops_saving()
        {
            // A server one version ahead makes the client's version out of date.
            StartServer((short)(NetworkManager.Version + 1));
            var logic = StartGame();

            Assert.False(logic.CanSave);
            Assert.True(UnitySharedLogic.UseLocalState);
            logic.Save();
            // After the refusal, Save writes nothing, not even a local file.
            Assert.False(File.Exists(UnitySharedLogic.SavePath));
        }

        [Fact]
        public void With_the_server_stopped_the_game_starts_from_its_local_save()
        {
            StartServer(NetworkManager.Version);
            TravelAndSave(StartGame(), 4);
            // With the server gone, the next start can only use the local save, which still holds
            // the 4 travels.
            _server.Stop();

            var logic = StartGame();
            Assert.True(UnitySharedLogic.UseLocalState);
            Assert.Equal(4, Travels(logic));
        }

        [Fact]
        public void A_token_the_server_does_not_know_is_dropped_and_the_game_goes_on_from_its_local_save()
        {
            StartServer(NetworkManager.Version);
            TravelAndSave(StartGame(), 2);
            _server.Stop();
            // A server that has never seen the player.
            StartServer(NetworkManager.Version);

            var logic = StartGame();
            // The unknown token is cleared, saving is off, and the 2 travels still come from the
            // local save.
            Assert.Equal(string.Empty, TokenManager.Token);
            Assert.False(logic.CanSave);
            Assert.Equal(2, Travels(logic));
        }

        [Fact]
        public void A_token_the_server_does_not_know_keeps_its_dialog_up_on_the_loader_and_the_reload_registers_anew()
        {
            StartServer(NetworkManager.Version);
            StartGame();
            _server.Stop();
            // A server that has never seen the player.
            StartServer(NetworkManager.Version);

            StartHost();
            RunUntil(() => UnityEngine.Object.FindObjectOfType<YesNoDialog>() != null);
            // The extra 100 frames show that the dialog keeps the game on the loader scene and
            // does not move on by itself.
            RunFrames(100);
            Assert.Equal(nameof(SceneLoader), SceneManager.GetActiveScene().name);
            // Confirming the dialog reloads the game, which registers anew and gets a fresh token.
            TapChild(UnityEngine.Object.FindObjectOfType<YesNoDialog>(), "_yesButton");

            RunUntilScene(SceneNames.HomeScene);
            Assert.False(string.IsNullOrEmpty(TokenManager.Token));
            Assert.False(UnitySharedLogic.UseLocalState);
            Assert.True(UnitySharedLogic.Instance.CanSave);
        }

        [Fact]
        public void With_a_mistyped_port_the_game_sends_nothing_to_the_address_in_the_code_and_starts_from_its_local_save()
        {
            // The port holds a letter where a digit belongs. The test expects no connection at all
            // and a start from local state.
            File.WriteAllText(ConfigPath, "{\"ip\": \"127.0.0.1\", \"port\": \"9O50\"}");
            var logic = UnitySharedLogic.Instance;
            EngineLoop.Frame();
            // One frame after the start, the private network manager is still disconnected.
            Assert.Equal(ConnectionState.Disconnected, GetField<NetworkManager>(logic, "_network").GetConnectionState());

            RunUntil(() => logic.IsInitialized);
            Assert.True(UnitySharedLogic.UseLocalState);
        }

        [Fact]
        public void A_game_whose_token_another_game_has_taken_stops_saving()
        {
            StartServer(NetworkManager.Version);
            var logic = StartGame();

            // A second client connects on its own and asks for the save with the same token,
            // taking that token over.
            var other = new NetworkManager();
            other.Init();
            RunUntil(() =>
            {
                other.PollEvents();
                return other.IsConnected;
            });
            var request = new CmdRequest();
            request.Init(CommandsCodes.GetSave, TokenManager.Token, NetworkManager.Version);
            var loaded = false;
            // The callback only marks that the reply arrived; its data is not used.
            other.Send(request, data => loaded = true);
            RunUntil(() =>
            {
                other.PollEvents();
                return loaded;
            });

            SaveToServer(logic);
            // After the other client has loaded with the token, this game's save leaves it unable
            // to save.
            Assert.False(logic.CanSave);
            other.Stop();
        }
    }
}
