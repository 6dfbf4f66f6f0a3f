/*
 * Runs at most one island trade at a time. CreateNew picks a TradeConfig by player level,
 * registers it with ItemsTradeModule, rolls rewards from DropModule and stores them in state keyed
 * by item-id hash. Once the trade module reports completion, GetReward maps the hashes back to
 * item ids, mails each one as a lootbox and resets state. A LastTradeId of 0 means no trade is
 * active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ConcreteSharedLogic.src.Items;
using ConcreteSharedLogic.src.Modules;
using ConcreteSharedLogic.Modules;
using Newtonsoft.Json;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.Core;
using SharedLogic.Extensions;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    public class TradeIslandModule : ModuleBase<TradeIslandModuleState>
    {
        /// <summary>
        /// Maps the hash of each TradeId back to its string. It is rebuilt in AfterSetState, so
        /// GetTradeId and GetReward need state to have been set first, and two ids with the same
        /// hash would make Add throw.
        /// </summary>
        private Dictionary<int, string> _tradeHashes;

        public TradeIslandModule(SharedLogicCore sharedLogic) : base(sharedLogic)
        {
        }

        internal void CreateNew()
        {
            // Unregisters the previous trade before starting a new one.
            SharedLogic.Get<ItemsTradeModule>().UnRegisterTrade(State.LastTradeId);
            
            List<TradeConfig> trades = Definitions.GetAll<TradeConfig>();
            int lvl = SharedLogic.Get<ExperienceModule>().GetLvl();
            TradeConfig selectedTradeConfig = null;
            // Keeps the last config in the list whose MinLevel to MaxLevel range contains the
            // level, so when ranges overlap the later entry wins.
            foreach (TradeConfig trade in trades)
            {
                if (trade.MaxLevel >= lvl && trade.MinLevel <= lvl)
                {
                    selectedTradeConfig = trade;
                }
            }

            if (selectedTradeConfig == null)
            {
                // No range matched, whether the level is above or below all of them, so the first
                // config with the highest MaxLevel is used. For example, with maxima 5 and 10 and
                // level 12, the config with 10 is chosen. An empty config list makes First throw.
                selectedTradeConfig = trades.First(k => k.MaxLevel == trades.Max(c => c.MaxLevel));
            }

            // Stores the hash of the id rather than the string; GetTradeId turns it back through
            // _tradeHashes.
            State.LastTradeIdHashName = selectedTradeConfig.TradeId.ComputeHash();
            State.LastTradeId = SharedLogic.Get<ItemsTradeModule>().RegisterTrade(selectedTradeConfig.TradeId);
            DropResult dropResult = SharedLogic.Get<DropModule>().GetDrop(selectedTradeConfig.RewardID);
            Dictionary<int, int> result = new Dictionary<int, int>();
            foreach (DropResultItem resultItem in dropResult.Items)
            {
                // Keys are item-id hashes, so two drop items with the same ID would make Add
                // throw.
                result.Add(resultItem.ID.ComputeHash(), resultItem.Count);
            }

            State.Rewards = result;

            Anal.AnalManager.TradeStarted(selectedTradeConfig.TradeId, SharedLogic.Get<ExperienceModule>().GetLvl(), SharedLogic.Get<ItemsTradeModule>().GetInfo(State.LastTradeId));
        }

        protected override void AfterSetState()
        {
            List<TradeConfig> trades = Definitions.GetAll<TradeConfig>();
            _tradeHashes = new Dictionary<int, string>();
            foreach (TradeConfig trade in trades)
            {
                _tradeHashes.Add(trade.TradeId.ComputeHash(), trade.TradeId);
            }
        }

        public Dictionary<int, TradeIteInfo> GetInfo()
        {
            return SharedLogic.Get<ItemsTradeModule>().GetInfo(State.LastTradeId);
        }

        public KeyValuePair<int, int> FirstReward()
        {
            // When no trade is active this returns a default (0, 0) pair; an empty Rewards
            // dictionary would make First throw.
            if (!IsActive()) return new KeyValuePair<int, int>();
            return State.Rewards.First();
        }

        public bool IsActive()
        {
            return State.LastTradeId != 0;
        }

        public string GetTradeId()
        {
            if (!IsActive()) return null;
            // Throws KeyNotFoundException if the stored hash is not in _tradeHashes.
            return _tradeHashes[State.LastTradeIdHashName];
        }

        internal void AddItemsFromPlayerStorage(int stackIndex)
        {
            Debug.Log("adding");

            if (!IsActive()) return;
            SharedLogic.Get<ItemsTradeModule>().AddItemsFromPlayerInvetory(State.LastTradeId, stackIndex);
        }

        public Dictionary<string, int> GetCurrRewards()
        {
            Dictionary<string, int> result = new Dictionary<string, int>();
            // Null or empty rewards give an empty dictionary. Unlike GetReward, a hash missing
            // from ItemsHashMap throws here.
            if (State.Rewards != null && State.Rewards.Any())
            {
                foreach (KeyValuePair<int, int> r in State.Rewards)
                {
                    result.Add(Definitions.ItemsHashMap[r.Key], r.Value);
                }
            }

            return result;
        }

        internal bool GetReward()
        {
            // Pays out only when a trade is both active and reported complete by the trade module;
            // otherwise it returns false and changes nothing.
            if (!IsActive() || !IsCompleted()) return false;

            string id = _tradeHashes[State.LastTradeIdHashName];
            Dictionary<string, int> result = new Dictionary<string, int>();
            foreach (KeyValuePair<int, int> r in State.Rewards)
            {
                // A reward hash missing from ItemsHashMap is logged and skipped, so the other
                // rewards are still paid.
                try
                {
                    result.Add(Definitions.ItemsHashMap[r.Key], r.Value);
                }
                catch (Exception)
                {
                    Debug.LogError("Can not add " + r.Key);
                }
            }

            foreach (KeyValuePair<string, int> kvp in result)
            {
                SharedLogic.Get<MailStorageModule>().AddLootbox(kvp.Key, kvp.Value, "LootboxFromTrade", true);
            }

            // Reset steps: unregister the trade, zero the id so IsActive turns false, drop the
            // rewards and deactivate the trader islands.
            SharedLogic.Get<ItemsTradeModule>().UnRegisterTrade(State.LastTradeId);
            State.LastTradeId = 0;
            State.Rewards = null;
            SharedLogic.Get<RandomIslandsGeneratorModule>().DeactivateTraderIslands();

            Anal.AnalManager.TradeEnded(id, SharedLogic.Get<ExperienceModule>().GetLvl(), result);
            return true;
        }

        public bool IsCompleted()
        {
            return SharedLogic.Get<ItemsTradeModule>().IsCompleted(State.LastTradeId);
        }

        public void ForceDisable()
        {
            // Unlike GetReward, this grants nothing and leaves Rewards and the islands as they
            // are; it only unregisters the trade and zeroes the id.
            if (!IsActive()) return;
            SharedLogic.Get<ItemsTradeModule>().UnRegisterTrade(State.LastTradeId);
            State.LastTradeId = 0;
        }
    }
}
