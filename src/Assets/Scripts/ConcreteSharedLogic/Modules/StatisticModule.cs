/*
 * Accumulates per-action counters and single-value markers, keyed by hashes of string ids, and
 * reports counter changes through a callback. StoreStatitic adds to a count stored under the
 * ActionType and then the item hash, and passes the new total to onStatsChanged. GetStatisticCount
 * reads the same path and returns 0 where nothing is stored. StoreTempStats keeps only the latest
 * hash for each TemporaryStats type, and GetTempStats reports whether a given string hashes to
 * that value. A null string is stored and compared as hash 0.
 */
using MessagePack;
using SharedLogic.Core;
using SharedLogic.Extensions;
using System;
using System.Collections.Generic;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    [MessagePackObject]
    public sealed class Statistic 
    {
        [Key(0)] public Dictionary<ActionType, StatisticElement> StatisticDictionary;
        [Key(1)] public Dictionary<TemporaryStats, int> TemporaryStats;
    }

    [MessagePackObject]
    public sealed class StatisticElement 
    {
        /// <summary>
        /// Maps an item hash to its accumulated count.
        /// </summary>
        [Key(0)] public Dictionary<int, int> StaticticItem;
    }

    public class StatisticModule : ModuleBase<Statistic>
    {
        /// <summary>
        /// Optional listener; if it is unset, changes are still stored but nobody is notified.
        /// </summary>
        public Action<ActionType, string, int> onStatsChanged;

        public StatisticModule(SharedLogicCore sharedLogic) : base(sharedLogic)
        {
        }

        [SharedLogicCommand]
        public void StoreStatitic(ActionType type, string itemId, int count)
        {
            // Counts are keyed by this hash rather than by the string, so the itemId itself is not
            // kept in state.
            int itemHash = (itemId?.ComputeHash() ?? 0);
            
            if (State.StatisticDictionary.ContainsKey(type))
            {
                if (State.StatisticDictionary[type].StaticticItem.ContainsKey(itemHash))
                {
                    // The count is added, so a negative value lowers the total: storing 5 and then
                    // -2 leaves 3.
                    State.StatisticDictionary[type].StaticticItem[itemHash] += count;
                }
                else
                {
                    State.StatisticDictionary[type].StaticticItem.Add(itemHash, count);
                }
            }
            else
            {
                var statElement = new StatisticElement
                {
                    StaticticItem = new Dictionary<int, int>()
                };
                State.StatisticDictionary.Add(type, statElement);
                State.StatisticDictionary[type].StaticticItem.Add(itemHash, count);
            }

            // The total is read back after storing, so the listener receives the cumulative value
            // (3 in the example above), not the amount just added.
            OnStatsChanged(type, itemId, GetStatisticCount(type, itemId));
        }

        [SharedLogicCommand]
        public void StoreTempStats(TemporaryStats type, string information)
        {
            int informationHash = (information?.ComputeHash() ?? 0);
            
            if (State.TemporaryStats.ContainsKey(type))
            {
                // Overwrites the previous value, so each type remembers one piece of information
                // at a time.
                State.TemporaryStats[type] = informationHash;
            }
            else
            {
                State.TemporaryStats.Add(type, informationHash);
            }
        }
        
        public bool GetTempStats(TemporaryStats type, string information)
        {
            int informationHash = (information?.ComputeHash() ?? 0);

            if (!State.TemporaryStats.ContainsKey(type))
                return false;

            // Returns false for a type that was never stored. GetTempStats(type, null) matches a
            // stored null, because both hash to 0.
            return State.TemporaryStats[type] == informationHash;
        }
        
        
        public int GetStatisticCount(ActionType type, string itemId)
        {
            int itemHash = (itemId?.ComputeHash() ?? 0);
            
            if (State.StatisticDictionary.ContainsKey(type))
            {
                return State.StatisticDictionary[type].StaticticItem.ContainsKey(itemHash)
                    ? State.StatisticDictionary[type].StaticticItem[itemHash]
                    : 0;
            }

            return 0;
        }

        private void OnStatsChanged(ActionType type, string id, int counter)
        {
            if (onStatsChanged == null)
                return;
            
            onStatsChanged.Invoke(type, id, counter);
        }

        protected override void MakeDefaultStateProtected()
        {
            State = new Statistic
            {
                StatisticDictionary = new Dictionary<ActionType, StatisticElement>(),
                TemporaryStats = new Dictionary<TemporaryStats, int>()
            };
        }
    }
}
