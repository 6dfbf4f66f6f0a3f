/*
 * Tracks random islands in shared state, each keyed by the hash of its name and holding a start
 * timestamp, a lifetime, a refresh timer and flags. Timestamps count a thousand units per LifeTime
 * or RefreshTimer unit, and the time getters divide back by 1000. StartRandomIsland activates an
 * island and pushes IslandShowEvent. CheckAllIslands and the deactivate commands clear IsActive
 * through Deactivate, which pushes IslandDeactivateEvent. Condition checks read the level, the
 * energy or statistic counts from other modules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.Core;
using SharedLogic.Extensions;
using SharedLogic.SharedLogic.src.Core;

namespace ConcreteSharedLogic.Modules
{
    public class RandomIslandsGeneratorModule : ModuleBase<RandomIslands>
    {
        public const string TraderIslandMark = "trader";

        public RandomIslandsGeneratorModule(SharedLogicCore sharedLogic) : base(sharedLogic)
        {
        }

        [SharedLogicCommand]
        internal void CheckAllIslands()
        {
            var now = SharedTime.GetTimestamp();
            // The active islands are copied to a list first, so the loop walks a fixed set while
            // Deactivate clears IsActive.
            foreach (var island in State.AllRandomIslands.Values.Where(i => i.IsActive).ToList())
            {
                // Expiry example: StartTime 10 000 and LifeTime 60 end the island at 70 000, and
                // it is deactivated on the first check at or after that.
                if (island.ForceDeactivate || now >= EndOfLife(island))
                {
                    Deactivate(island, island.ForceDeactivate);
                }
            }
        }

        [SharedLogicCommand]
        internal void StartRandomIsland(string name, int lifeTime, int refreshTimer)
        {
            // Restarting a known island reuses its entry and overwrites its times and flags.
            var island = GetOrAdd(name);
            island.LifeTime = lifeTime;
            island.RefreshTimer = refreshTimer;
            island.StartTime = SharedTime.GetTimestamp();
            island.IsActive = true;
            island.ForceDeactivate = false;
            // The match is a case-insensitive substring test, so "Old_TRADER_Isle" counts as a
            // trader island.
            if (name.IndexOf(TraderIslandMark, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                // The trader comes with his island, with a trade for the player's level; his reward sends the island away.
                SharedLogic.Get<TradeIslandModule>().CreateNew();
            }

            // The event is pushed after the state is set, so listeners see the island as active.
            SharedLogic.EventManager.PushEvent(new IslandShowEvent(name));
        }

        public int GetTimeToSpawnLeft(string name)
        {
            var island = Find(name);
            // A StartTime of 0 counts as never started and gives 0.
            if (island == null || island.StartTime == 0)
            {
                return 0;
            }

            // Next spawn example: start 10 000, life 60 and refresh 30 give 100 000. At time 80
            // 000 this returns 20, and after 100 000 it is clamped to 0.
            var nextSpawn = EndOfLife(island) + island.RefreshTimer * 1000L;
            return (int)(Math.Max(0L, nextSpawn - SharedTime.GetTimestamp()) / 1000L);
        }

        public int GetTimeLeft(string name)
        {
            var island = Find(name);
            if (island == null || !island.IsActive)
            {
                return 0;
            }

            return (int)(Math.Max(0L, EndOfLife(island) - SharedTime.GetTimestamp()) / 1000L);
        }

        [SharedLogicCommand]
        internal void DeactivateRandomIsland(string name)
        {
            var island = Find(name);
            if (island != null && island.IsActive)
            {
                // An island that is unknown or already inactive is left unchanged and pushes no
                // event.
                Deactivate(island, true);
            }
        }

        [SharedLogicCommand]
        internal void DeactivateTraderIslands()
        {
            foreach (var island in State.AllRandomIslands.Values.Where(i => i.IsActive).ToList())
            {
                if (island.Name.IndexOf(TraderIslandMark, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    Deactivate(island, true);
                }
            }
        }

        /// <summary>
        /// Level and energy are read live. Any other type reads the statistic count of CompareId
        /// for that action type. The value is then compared with Counter by CompareType.
        /// </summary>
        public bool CheckConditionByType(Condition condition)
        {
            int value;
            switch (condition.ConditionType)
            {
                case ActionType.PlayerLevel:
                    value = SharedLogic.Get<ExperienceModule>().GetLvl();
                    break;
                case ActionType.PlayerEnergy:
                    value = SharedLogic.Get<EnergyModule>().GetCurrentEnergy();
                    break;
                default:
                    value = SharedLogic.Get<StatisticModule>().GetStatisticCount(condition.ConditionType, condition.CompareId);
                    break;
            }

            return ConfigUtils.CompareByType(condition.CompareType, value, condition.Counter);
        }

        public bool CheckTemporaryByType(Condition condition)
        {
            return SharedLogic.Get<StatisticModule>().GetTempStats(condition.TemporaryTypes, condition.CompareId);
        }

        public bool GetIslandActive(string name)
        {
            var island = Find(name);
            // Unlike IsActive alone, this is false as soon as the lifetime has run out, even
            // before CheckAllIslands has deactivated the island.
            return island != null && island.IsActive && SharedTime.GetTimestamp() < EndOfLife(island);
        }

        [SharedLogicCommand]
        internal void SetIsland(string name)
        {
            // Makes sure an entry exists without starting or changing it.
            GetOrAdd(name);
        }

        protected override void MakeDefaultStateProtected()
        {
            State = new RandomIslands { AllRandomIslands = new Dictionary<int, RandomGenIsland>() };
        }

        private static long EndOfLife(RandomGenIsland island)
        {
            return island.StartTime + island.LifeTime * 1000L;
        }

        private void Deactivate(RandomGenIsland island, bool forced)
        {
            island.IsActive = false;
            // Timed expiry passes false here, which clears a forced flag left from before.
            island.ForceDeactivate = forced;
            SharedLogic.EventManager.PushEvent(new IslandDeactivateEvent(island.Name));
        }

        private RandomGenIsland Find(string name)
        {
            RandomGenIsland island;
            // A null name finds nothing instead of being hashed.
            return name != null && State.AllRandomIslands.TryGetValue(name.ComputeHash(), out island) ? island : null;
        }

        private RandomGenIsland GetOrAdd(string name)
        {
            var island = Find(name);
            if (island == null)
            {
                island = new RandomGenIsland { Name = name };
                // The name is stored with the entry because the key is only its hash, and
                // DeactivateTraderIslands matches on the name.
                State.AllRandomIslands.Add(name.ComputeHash(), island);
            }

            return island;
        }
    }
}
