using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using ConcreteSharedLogic.src.Items;
using SharedLogic;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.ConcreteSharedLogic.src.Modules.SavesMigrationsData;
using SharedLogic.Core;
using SharedLogic.Extensions;
using UnityEngine;

namespace ConcreteSharedLogic.src
{
    public class UnitySharedLogic : SingletonMonoBehaviour<UnitySharedLogic>
    {
        private const string SaveFileName = "sharedlogic.sav";

        // Without a server the shared logic runs on the local state and the local clock.
        public static bool UseLocalState = true;

        public bool CanSave = true;

        public SharedLogicCore SharedLogic { get; private set; }

        public bool IsInitialized { get; private set; }

        public string InfoStatus { get; private set; }

        internal static string SavePath
        {
            get { return Path.Combine(Application.persistentDataPath, SaveFileName); }
        }

        protected override void OnAwake()
        {
            Initialize();
        }

        public void Save()
        {
            if (!CanSave || SharedLogic == null)
            {
                return;
            }

            var bytes = Serializer.Serialize(SharedLogic.GetSaveData());
            var tempPath = SavePath + ".tmp";
            File.WriteAllBytes(tempPath, bytes);
            File.Move(tempPath, SavePath, true);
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
            // The local state keeps no connection open.
        }

        private void Initialize()
        {
            try
            {
                InfoStatus = "Loading definitions";
                Definitions.Load();

                InfoStatus = "Loading save";
                var states = ReadSave();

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

        private static ConcurrentDictionary<int, byte[]> ReadSave()
        {
            if (!File.Exists(SavePath))
            {
                return new ConcurrentDictionary<int, byte[]>();
            }

            var saveData = Serializer.Deserialize<SaveData>(File.ReadAllBytes(SavePath));
            var states = saveData != null && saveData._savedSates != null ? saveData._savedSates : new ConcurrentDictionary<int, byte[]>();
            if (states.IsEmpty)
            {
                return states;
            }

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

            if (version < SavesMigrationModule.CurrentVersion)
            {
                SavesMigrator.Migrate(states, version);
                states[versionKey] = Serializer.Serialize(new SavesMigrationModuleState { Version = SavesMigrationModule.CurrentVersion });
            }

            return states;
        }

        private static SharedLogicCore CreateCore(ConcurrentDictionary<int, byte[]> states)
        {
            var moduleTypes = typeof(UnitySharedLogic).Assembly.GetTypes()
                .Where(SharedLogicCore.IsModuleType)
                .OrderBy(t => t.FullName, StringComparer.Ordinal);
            return new SharedLogicCore(states, moduleTypes);
        }

        private void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                Save();
            }
        }

        private void OnApplicationQuit()
        {
            Save();
        }
    }
}
