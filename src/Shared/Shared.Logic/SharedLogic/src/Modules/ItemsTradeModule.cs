/*
 * Keeps open trades, each a map from an item-id hash to how many of that item are needed and how
 * many are already added. A trade is built from a drop table and filled from a chosen inventory
 * slot or from mail storage. Completing a trade removes it and triggers a repair keyed by the
 * trade id. Every state change pushes an ItemsTradeChangeEvent carrying the trade id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.Core;
using SharedLogic.Extensions;

namespace ConcreteSharedLogic.src.Modules
{
    public class ItemsTradeModule : ModuleBase<TradeStateModule>
    {
        public ItemsTradeModule(SharedLogicCore sharedLogic) : base(sharedLogic)
        {
        }

        [SharedLogicCommand]
        internal int RegisterTrade(string tradeId)
        {
            var needed = new Dictionary<int, TradeIteInfo>();
            foreach (var item in SharedLogic.Get<DropModule>().GetDrop(tradeId).Items)
            {
                var hash = item.ID.ComputeHash();
                TradeIteInfo info;
                if (!needed.TryGetValue(hash, out info))
                {
                    info = new TradeIteInfo();
                    needed.Add(hash, info);
                }

                // Counts of the same item are summed and capped at 255. Example: entries of 200
                // and 100 give 255.
                info.Needed = (byte)Math.Min(byte.MaxValue, info.Needed + item.Count);
            }

            // The new id is the smallest unused one counting up from 1; with trades 1, 2 and 4
            // open it is 3.
            var id = 1;
            while (State.Trades.ContainsKey(id))
            {
                id++;
            }

            State.Trades.Add(id, needed);
            SharedLogic.EventManager.PushEvent(new ItemsTradeChangeEvent(id));
            return id;
        }

        [SharedLogicCommand]
        internal void UnRegisterTrade(int tradeId)
        {
            // The event fires only when a trade was actually removed.
            if (State.Trades.Remove(tradeId))
            {
                SharedLogic.EventManager.PushEvent(new ItemsTradeChangeEvent(tradeId));
            }
        }

        public Dictionary<int, TradeIteInfo> GetInfo(int tradeId)
        {
            Dictionary<int, TradeIteInfo> info;
            // An existing trade returns its stored dictionary itself; an unknown one gets a new
            // empty dictionary that is not stored.
            return State.Trades.TryGetValue(tradeId, out info) ? info : new Dictionary<int, TradeIteInfo>();
        }

        public bool Exist(int tradeId)
        {
            return State.Trades.ContainsKey(tradeId);
        }

        public bool IsCompleted(int tradeId)
        {
            // A trade with no requirements counts as completed, since All is true on an empty set.
            return Exist(tradeId) && State.Trades[tradeId].Values.All(i => i.Added >= i.Needed);
        }

        [SharedLogicCommand]
        internal bool CompleteTrade(int tradeId)
        {
            if (!IsCompleted(tradeId))
            {
                return false;
            }

            State.Trades.Remove(tradeId);
            SharedLogic.Get<BrokenFabriquesModule>().RepairByTrade(tradeId);
            SharedLogic.EventManager.PushEvent(new ItemsTradeChangeEvent(tradeId));
            return true;
        }

        [SharedLogicCommand]
        internal void AddItemsFromPlayerInvetory(int tradeId, int stackIndex)
        {
            if (!Exist(tradeId))
            {
                return;
            }

            var inventory = SharedLogic.Get<PlayerInventoryModule>();
            var stack = inventory.GetAt(stackIndex);
            if (stack.IsEmpty())
            {
                return;
            }

            TradeIteInfo info;
            // Stacks are matched by ItemHash, the same hash RegisterTrade computes from item ids.
            // Items that are not needed, or already satisfied, are left alone.
            if (!State.Trades[tradeId].TryGetValue(stack.ItemHash, out info) || info.Added >= info.Needed)
            {
                return;
            }

            // Only the missing amount is taken. Example: needed 10, added 7 and a stack of 5 give
            // 3. Removal goes by item id, not by this slot index.
            var count = Math.Min(stack.Count, info.Needed - info.Added);
            inventory.Remove(stack.ItemId, count);
            info.Added += (byte)count;
            SharedLogic.EventManager.PushEvent(new ItemsTradeChangeEvent(tradeId));
        }

        [SharedLogicCommand]
        internal void AutoAddItemsFromMailStorage(int tradeId)
        {
            if (!Exist(tradeId))
            {
                return;
            }

            var mail = SharedLogic.Get<MailStorageModule>();
            var changed = false;
            foreach (var pair in State.Trades[tradeId])
            {
                var info = pair.Value;
                if (info.Added >= info.Needed)
                {
                    continue;
                }

                // The hash must be present in ItemsHashMap for the indexer to succeed.
                var itemId = Definitions.ItemsHashMap[pair.Key];
                var count = Math.Min(mail.GetItemCountByID(itemId), info.Needed - info.Added);
                if (count <= 0)
                {
                    continue;
                }

                mail.RemoveItem(itemId, count);
                info.Added += (byte)count;
                changed = true;
            }

            // One event covers all moved items, and none is pushed when nothing moved.
            if (changed)
            {
                SharedLogic.EventManager.PushEvent(new ItemsTradeChangeEvent(tradeId));
            }
        }

        protected override void MakeDefaultStateProtected()
        {
            State = new TradeStateModule { Trades = new Dictionary<int, Dictionary<int, TradeIteInfo>>() };
        }
    }
}
