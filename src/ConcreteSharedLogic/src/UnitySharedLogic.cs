/*
 * Loads the shared game logic from a save and keeps that save both on disk and on a server. On
 * wake, with no server config file it starts at once from the local save; otherwise it connects,
 * and Update runs a chain in which registration, time sync and fetching the server's save each
 * start from the previous step's answer. An error, or too long a wait, falls back to the local
 * save. Save writes the file, then sends the server either the whole save or only the states that
 * differ from the last one it confirmed, one send at a time. Initialize loads definitions,
 * migrates the states and builds the core from this assembly's module types.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using ConcreteSharedLogic.src.Items;
using Networking;
using SharedLogic;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.ConcreteSharedLogic.src.Modules.SavesMigrationsData;
using SharedLogic.Core;
using SharedLogic.Extensions;
using SharedLogic.SharedLogic.src.Core;
using UnityEngine;

namespace ConcreteSharedLogic.src
{
    public class UnitySharedLogic : SingletonMonoBehaviour<UnitySharedLogic>
    {
        private const string SaveFileName = "sharedlogic.sav";
        /// <summary>
        /// Only whether this file exists in persistentDataPath is checked: it decides whether the
        /// game tries the server at all; its contents are not read here.
        /// </summary>
        private const string ServerConfigFileName = "serverconfig.json";
        // How long the game waits for the server before it goes on from its local save.
        private const long ServerAnswerTimeoutMs = 5000;

        // Without a server the shared logic runs on the local state and the local clock.
        public static bool UseLocalState = true;

        /// <summary>
        /// Initialize clears it when the save is newer than this build, so neither Save nor
        /// SendSave can overwrite that save.
        /// </summary>
        public bool CanSave = true;

        /// <summary>
        /// Null when there is no server config and after StopNetwork; Update, SendSave and the
        /// error path of Send all check for null before using it.
        /// </summary>
        private NetworkManager _network;
        /// <summary>
        /// Keeps Register to one call once the connection is up; after that, Update only watches
        /// the timeout.
        /// </summary>
        private bool _startSent;
        private long _connectStartTime;
        // The save the server holds, as it last confirmed it: a delta is made against it.
        private ConcurrentDictionary<int, byte[]> _serverStates;
        /// <summary>
        /// Hash of the save the server last confirmed; a save with this same hash is not sent
        /// again.
        /// </summary>
        private int _serverHash;
        /// <summary>
        /// True while one save is in flight; a Save meanwhile only sets _sendSaveAgain, so sends
        /// never overlap.
        /// </summary>
        private bool _saveSending;
        private bool _sendSaveAgain;

        public SharedLogicCore SharedLogic { get; private set; }

        public bool IsInitialized { get; private set; }

        public string InfoStatus { get; private set; }

        internal static string SavePath
        {
            get { return Path.Combine(Application.persistentDataPath, SaveFileName); }
        }

        protected override void OnAwake()
        {
            // The field is static and outlives this object, so it is reset to local mode before
            // the server is tried.
            UseLocalState = true;
            if (!File.Exists(Path.Combine(Application.persistentDataPath, ServerConfigFileName)))
            {
                Initialize(ReadLocalSave());
                return;
            }

            InfoStatus = "Connecting to the server";
            _network = new NetworkManager();
            _network.OnDisconnected = info => Networking.CommandProcessor.Flush();
            _network.Init();
            _connectStartTime = SharedTime.GetTicks();
        }

        private void Update()
        {
            if (_network == null)
            {
                return;
            }

            _network.PollEvents();
            // A callback run by PollEvents can call StartLocal, which nulls _network, so it is
            // checked again after the poll.
            if (_network == null || IsInitialized)
            {
                return;
            }

            if (!_startSent && _network.IsConnected)
            {
                _startSent = true;
                Register();
            }
            else if (SharedTime.GetTicks() - _connectStartTime > ServerAnswerTimeoutMs)
            {
                UnityEngine.Debug.LogWarning("The server does not answer: the game goes on from its local save");
                StartLocal();
            }
        }

        public void Save()
        {
            if (!CanSave || SharedLogic == null)
            {
                return;
            }

            var saveData = SharedLogic.GetSaveData();
            var bytes = Serializer.Serialize(saveData);
            // Writing to a temporary file and then moving it over the save leaves the old save
            // whole if writing fails partway.
            var tempPath = SavePath + ".tmp";
            File.WriteAllBytes(tempPath, bytes);
            File.Move(tempPath, SavePath, true);
            SendSave(saveData);
        }

        public void DeleteSave()
        {
            if (File.Exists(SavePath))
            {
                File.Delete(SavePath);
            }

            SharedLogic = CreateCore(new ConcurrentDictionary<int, byte[]>());
        }

        public void StopNetwork()
        {
            if (_network == null)
            {
                return;
            }

            // _network is nulled before Stop, so error callbacks raised while stopping reach
            // Send's null check and do not call StartLocal.
            var network = _network;
            _network = null;
            network.Stop();
            Networking.CommandProcessor.Flush();
        }

        protected override void OnReleaseResource()
        {
            StopNetwork();
        }

        // Takes a token if the player has none, the server's time, then the save the server holds.
        private void Register()
        {
            // A stored token skips registration. Each step of Register, SyncTime and
            // LoadServerSave starts the next from its answer, ending in Initialize.
            if (!string.IsNullOrEmpty(TokenManager.Token))
            {
                SyncTime();
                return;
            }

            InfoStatus = "Registering";
            var data = CmdRegistrationData.CreateData(SystemInfo.deviceUniqueIdentifier, SystemInfo.deviceModel);
            Send(CommandsCodes.Registration, data, (request, answer) =>
            {
                TokenManager.Token = Serializer.Deserialize<string>(answer);
                SyncTime();
            });
        }

        private void SyncTime()
        {
            InfoStatus = "Synchronizing time";
            Send(CommandsCodes.GetTime, null, (request, answer) =>
            {
                SharedTime.SyncTime(answer, request.Time);
                // Only once the server's time is known does the logic stop using the local clock
                // and state.
                UseLocalState = false;
                LoadServerSave();
            });
        }

        private void LoadServerSave()
        {
            InfoStatus = "Loading save from the server";
            Send(CommandsCodes.GetSave, null, (request, answer) =>
            {
                var save = ReadLocalSave();
                // An empty answer means the server holds no save, so the local one is used and
                // _serverStates stays null; the next SendSave then sends the whole save.
                if (answer.Length > 0)
                {
                    var serverSave = Serializer.Deserialize<StructSaveData>(answer);
                    var saveData = Serializer.Deserialize<SaveData>(serverSave.DataByteArray);
                    if (saveData.ComputeHash() == serverSave.DataHash)
                    {
                        // A copy, so later changes to the core's states do not alter the record of
                        // what the server holds.
                        _serverStates = new ConcurrentDictionary<int, byte[]>(saveData._savedSates);
                        _serverHash = serverSave.DataHash;
                        save = saveData;
                    }
                    else
                    {
                        // The bad server save is not adopted, and _serverStates stays null, so the
                        // next send replaces it with the whole local save.
                        UnityEngine.Debug.LogError("The server's save does not match its hash: the game goes on from its local save");
                    }
                }

                Initialize(save);
            });
        }

        private void StartLocal()
        {
            StopNetwork();
            UseLocalState = true;
            Initialize(ReadLocalSave());
        }

        // Sends the save to the server: the states that changed since the save it holds, or the whole save when it holds none.
        private void SendSave(SaveData save)
        {
            if (_network == null || !_network.IsConnected)
            {
                return;
            }

            // Only the flag is set; SaveSent sends the latest save data once the current send is
            // answered.
            if (_saveSending)
            {
                _sendSaveAgain = true;
                return;
            }

            var hash = save.ComputeHash();
            // A save whose hash matches the server's is skipped, but only if the server's states
            // are known; with none known, it is always sent.
            if (_serverStates != null && hash == _serverHash)
            {
                return;
            }

            var command = _serverStates == null ? CommandsCodes.SetSave : CommandsCodes.SetSaveDelta;
            var data = _serverStates == null
                ? Serializer.Serialize(new StructSaveData(Serializer.Serialize(save), hash))
                : Serializer.Serialize(new SaveDeltaStruct { OwnHash = hash, HashAppliedTo = _serverHash, Data = Serializer.Serialize(ChangesOf(save)) });
            _saveSending = true;
            Send(command, data, (request, answer) =>
            {
                // The server now holds this save, so the next delta is made against these states
                // and this hash.
                _serverStates = save._savedSates;
                _serverHash = hash;
                SaveSent();
            }, status =>
            {
                // The server holds another save than the one the delta was made against: it gets the whole save.
                if (command == CommandsCodes.SetSaveDelta && status == ResponseStatus.BadCommand)
                {
                    _serverStates = null;
                    _sendSaveAgain = true;
                }

                SaveSent();
            });
        }

        private void SaveSent()
        {
            // Resends with the core's current data, not the save that was refused, so the newest
            // state is what goes out.
            _saveSending = false;
            if (_sendSaveAgain && CanSave && SharedLogic != null)
            {
                _sendSaveAgain = false;
                SendSave(SharedLogic.GetSaveData());
            }
        }

        /// <summary>
        /// States whose key is missing from the server's copy, or whose bytes differ, go into the
        /// delta. Example: server {1:A, 2:B}, save {1:A, 2:C, 3:D} gives {2:C, 3:D}.
        /// </summary>
        private SaveData ChangesOf(SaveData save)
        {
            var changes = new ConcurrentDictionary<int, byte[]>();
            foreach (var state in save._savedSates)
            {
                byte[] held;
                if (!_serverStates.TryGetValue(state.Key, out held) || !held.SequenceEqual(state.Value))
                {
                    changes[state.Key] = state.Value;
                }
            }

            return new SaveData { _savedSates = changes };
        }

        // Sends a command with the player's token; an answer with an error goes to onError (at start: the local save).
        private void Send(CommandsCodes command, byte[] data, Action<CmdRequest, byte[]> onAnswer, Action<ResponseStatus> onError = null)
        {
            var request = new CmdRequest();
            request.Init(command, TokenManager.Token, NetworkManager.Version, data);
            // Once an error status arrives for this request, a later answer to it is ignored.
            var failed = false;
            _network.Send(request, answer =>
            {
                if (!failed)
                {
                    onAnswer(request, answer);
                }
            }, status =>
            {
                failed = true;
                // After StopNetwork, errors are dropped so they do not restart the local fallback.
                if (_network == null)
                {
                    return;
                }

                if (onError != null)
                {
                    onError(status);
                }
                else
                {
                    StartLocal();
                }
            });
        }

        private void Initialize(SaveData save)
        {
            try
            {
                InfoStatus = "Loading definitions";
                // Definitions are loaded before the save is read, so migrations and modules can
                // use them. A DeprecatedClientExcepton leaves IsInitialized false.
                Definitions.Load();

                InfoStatus = "Loading save";
                var states = ReadSave(save);

                InfoStatus = "Starting modules";
                SharedLogic = CreateCore(states);

                InfoStatus = string.Empty;
                IsInitialized = true;
            }
            catch (DeprecatedClientExcepton)
            {
                CanSave = false;
                InfoStatus = "The save is newer than this version of the game";
                UnityEngine.Debug.LogError(InfoStatus);
            }
        }

        private static SaveData ReadLocalSave()
        {
            // Null when there is no save file; ReadSave treats null as an empty save.
            return File.Exists(SavePath) ? Serializer.Deserialize<SaveData>(File.ReadAllBytes(SavePath)) : null;
        }

        private static ConcurrentDictionary<int, byte[]> ReadSave(SaveData saveData)
        {
            // An empty save, like a new player's, gets no version stamp and skips migration.
            var states = saveData != null && saveData._savedSates != null ? saveData._savedSates : new ConcurrentDictionary<int, byte[]>();
            if (states.IsEmpty)
            {
                return states;
            }

            // The version sits in the states under the hash of the migration module's type; a save
            // without it counts as version 0.
            var versionKey = typeof(SavesMigrationModule).ComputeHash();
            ushort version = 0;
            byte[] versionBytes;
            if (states.TryGetValue(versionKey, out versionBytes))
            {
                version = Serializer.Deserialize<SavesMigrationModuleState>(versionBytes).Version;
            }

            if (version > SavesMigrationModule.CurrentVersion)
            {
                throw new DeprecatedClientExcepton();
            }

            // Example: a save at version 2 under CurrentVersion 3 is migrated from 2, then stamped
            // 3 so it is not migrated again.
            if (version < SavesMigrationModule.CurrentVersion)
            {
                SavesMigrator.Migrate(states, version);
                states[versionKey] = Serializer.Serialize(new SavesMigrationModuleState { Version = SavesMigrationModule.CurrentVersion });
            }

            return states;
        }

        private static SharedLogicCore CreateCore(ConcurrentDictionary<int, byte[]> states)
        {
            // GetTypes gives no fixed order, so modules are sorted by full name with an ordinal
            // comparison to build the same way on every run.
            var moduleTypes = typeof(UnitySharedLogic).Assembly.GetTypes()
                .Where(SharedLogicCore.IsModuleType)
                .OrderBy(t => t.FullName, StringComparer.Ordinal);
            return new SharedLogicCore(states, moduleTypes);
        }

        private void OnApplicationPause(bool pause)
        {
            // Pausing, for instance when the app goes to the background, saves, because the game
            // may be killed without a quit.
            if (pause)
            {
                Save();
            }
        }

        // The game is gone after this: the server's answer to a save still on its way is awaited (a second at most), so
        // that the save made on quitting follows it; the network stops once that one is delivered.
        private void OnApplicationQuit()
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (_saveSending && _network != null && clock.ElapsedMilliseconds < 1000)
            {
                _network.PollEvents();
                System.Threading.Thread.Sleep(1);
            }

            Save();
            StopNetwork();
        }
    }
}
