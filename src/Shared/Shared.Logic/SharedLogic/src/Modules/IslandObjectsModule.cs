/*
 * Tracks the player's island visits, the corpse left by a death, and per-scene records of island
 * objects. A death moves the inventory into a newly registered corpse storage and records a
 * PlayerDieInfo. The corpse counts as alive for 15 minutes, unless the death happened on the home
 * island. Resurrection either resets stats for free, or spends marks and also pulls the corpse
 * contents back into the inventory. Object records are grouped per scene under a map hash, and a
 * changed hash discards that scene's older records.
 */
using System;
using System.Collections.Generic;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src.Modules;
using SharedLogic.Core;
using SharedLogic.SharedLogic.src.Core;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    public class IslandObjectsModule : ModuleBase<IslandObjectState>
    {
        public const string HomeIsland = "HomeLocation";
        /// <summary>
        /// 15 minutes, compared against the corpse age in whole seconds.
        /// </summary>
        public const int CorpseLifeTimeSeconds = 15 * 60;
        public const byte RessurectionMarksCost = 1;

        /// <summary>
        /// Raised at the end of RegisterDeath, after the new die info has been stored.
        /// </summary>
        public Action OnDeathRegistration;

        public IslandObjectsModule(SharedLogicCore sharedLogic) : base(sharedLogic)
        {
        }

        [SharedLogicCommand]
        internal void EnterIsland(string sceneName)
        {
            State.CurrentIsland = sceneName;
            State.TimeStamps[sceneName] = SharedTime.GetTimestamp();
        }

        [SharedLogicCommand]
        internal void ExitIsland(string sceneName)
        {
            State.TimeStamps[sceneName] = SharedTime.GetTimestamp();
            State.FirstIslandExited = true;
        }

        public bool IsFirstIslandExitted()
        {
            return State.FirstIslandExited;
        }

        public PlayerDieInfo GetDieInfo()
        {
            // An expired corpse reads as absent here, even though State.DieInfo is still set.
            if (State.DieInfo == null || GetSecondsForCorpAlive() <= 0)
            {
                return null;
            }

            return State.DieInfo;
        }

        [SharedLogicCommand]
        internal void SetDieInfoNull()
        {
            State.DieInfo = null;
        }

        [SharedLogicCommand]
        internal void RegisterDeath(SharedVector3 position)
        {
            var storages = SharedLogic.Get<StoragesModule>();
            // Only one corpse storage is kept: any previous one is unregistered before the new one
            // is made.
            if (State.DieInfo != null)
            {
                storages.UnRegisterStorage(State.DieInfo.InventoryId);
            }

            var inventory = SharedLogic.Get<PlayerInventoryModule>();
            // The corpse gets the inventory's capacity, so each item keeps its slot index.
            var corpseId = storages.RegisterStorage(inventory.GetMaxCapacity());
            var corpse = storages.GetById(corpseId);
            for (var i = 0; i < inventory.GetMaxCapacity(); i++)
            {
                var stack = inventory.GetAt(i);
                if (stack.IsEmpty())
                {
                    continue;
                }

                corpse.SetAt(i, stack.ItemId, stack.Count, stack.CollectedCount, stack.Durability);
                // Removals are silent, and one InvokeChange after the loop reports the emptied
                // inventory.
                inventory.RemoveAt(i, true);
            }

            inventory.InvokeChange();
            State.DieInfo = new PlayerDieInfo
            {
                IslandName = State.CurrentIsland,
                DieCoords = position,
                InventoryId = corpseId,
                TimeStamp = SharedTime.GetTimestamp(),
                NotFinished = true
            };
            SharedLogic.Get<StatisticModule>().StoreTempStats(TemporaryStats.IsDeadLastTime, State.CurrentIsland);

            OnDeathRegistration?.Invoke();
        }

        public int GetSecondsForCorpAlive()
        {
            if (State.DieInfo == null)
            {
                return 0;
            }

            // Deaths on the home island never expire.
            if (State.DieInfo.IslandName == HomeIsland)
            {
                return int.MaxValue;
            }

            // The timestamp difference is divided by 1000 and truncated to whole seconds. Example:
            // a difference of 600000 gives 600 passed and 900 - 600 = 300 left; a difference of
            // 1000000 gives 1000, and the result is clamped to 0.
            var passed = (SharedTime.GetTimestamp() - State.DieInfo.TimeStamp) / 1000L;
            return (int)Math.Max(0L, CorpseLifeTimeSeconds - passed);
        }

        [SharedLogicCommand]
        internal void RessurectForFree()
        {
            SharedLogic.Get<PlayerStatsModule>().Reset();
            // The die info and its corpse storage are kept; only NotFinished is cleared.
            if (State.DieInfo != null)
            {
                State.DieInfo.NotFinished = false;
            }
        }

        [SharedLogicCommand]
        internal bool RessurectByBlackLabel()
        {
            // With too few marks nothing changes and false is returned.
            if (!SharedLogic.Get<BlackMarkModule>().SpendMarks(RessurectionMarksCost))
            {
                return false;
            }

            SharedLogic.Get<PlayerStatsModule>().Reset();
            if (State.DieInfo != null)
            {
                var storages = SharedLogic.Get<StoragesModule>();
                if (storages.Contains(State.DieInfo.InventoryId))
                {
                    storages.TakeAllFromToPlayerInventory(State.DieInfo.InventoryId);
                    // When the corpse is emptied, it is unregistered and the die info is dropped.
                    // Otherwise, including when the storage no longer exists, the die info stays
                    // with NotFinished cleared.
                    if (storages.IsEmpty(State.DieInfo.InventoryId))
                    {
                        storages.UnRegisterStorage(State.DieInfo.InventoryId);
                        State.DieInfo = null;
                        return true;
                    }
                }

                State.DieInfo.NotFinished = false;
            }

            return true;
        }

        public IslandObject GetIslandObjectInfo(string sceneName, int id)
        {
            IslandState island;
            IslandObject info;
            if (State.Info.TryGetValue(sceneName, out island) && island.Objects.TryGetValue(id, out info))
            {
                return info;
            }

            return null;
        }

        [SharedLogicCommand]
        internal void RegisterObjectInfo(string sceneName, int id, IslandObject info, int mapHash)
        {
            IslandState island;
            // A scene seen for the first time, or with a different map hash, gets a fresh empty
            // object map, so records from the old map are discarded. Example: a stored hash of 5
            // and a call with 7 replace the map before the id is added.
            if (!State.Info.TryGetValue(sceneName, out island) || island.MapHash != mapHash)
            {
                island = new IslandState { MapHash = mapHash, Objects = new Dictionary<int, IslandObject>() };
                State.Info[sceneName] = island;
            }

            island.Objects[id] = info;
        }

        [SharedLogicCommand]
        internal void UpdateObjectInfo(string sceneName, int id, IslandObject info, bool remove)
        {
            IslandState island;
            // Unlike registration, this ignores map hashes and does nothing for a scene that was
            // never registered. Removing an unknown id is also a no-op.
            if (!State.Info.TryGetValue(sceneName, out island))
            {
                return;
            }

            if (remove)
            {
                island.Objects.Remove(id);
            }
            else
            {
                island.Objects[id] = info;
            }
        }

        protected override void MakeDefaultStateProtected()
        {
            // The player starts on the home island with no recorded islands or visits.
            State = new IslandObjectState
            {
                Info = new Dictionary<string, IslandState>(),
                TimeStamps = new Dictionary<string, long>(),
                CurrentIsland = HomeIsland
            };
        }
    }
}
