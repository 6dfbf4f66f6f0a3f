/*
 * Holds the mail: a list of item and lootbox entries, each with a count, a start timestamp, a
 * lifetime in seconds and shop and lootbox flags. AddItem and AddLootbox create one new entry per
 * call and never merge with an existing one, except that AddItem can send coins and black marks
 * straight to their modules. GetTimeLeft drives expiry: CheckAllItems drops entries whose time is
 * out, and RemoveItem by id drains the soonest-expiring entries first. Each change that alters the
 * list pushes a MailStorageUpdatedEvent.
 */
using System;
using System.Collections.Generic;
using ConcreteSharedLogic.src.Items;
using SharedLogic;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.Core;
using SharedLogic.SharedLogic.src.Core;

namespace ConcreteSharedLogic.Modules
{
    public class MailStorageModule : ModuleBase<MailStorageObject>
    {
        // How long a mail item waits to be taken, in seconds; items bought in the shop wait forever.
        public const long DefaultLifeTime = 7 * 24 * 60 * 60;

        public MailStorageModule(SharedLogicCore sharedLogic) : base(sharedLogic)
        {
        }

        public List<MailObject> GetAllItems()
        {
            return State.MailObjects;
        }

        public int GetItemCountByID(string itemId)
        {
            var count = 0;
            foreach (var mailObject in State.MailObjects)
            {
                if (mailObject.ItemId == itemId)
                {
                    // Sums over every entry with the id, since each AddItem call makes a separate
                    // entry; 3 and 5 give 8.
                    count += mailObject.Count.Value;
                }
            }

            return count;
        }

        // Puts items into the mail. With processRewards, coins and black marks go straight to their modules.
        [SharedLogicCommand]
        public void AddItem(string itemId, int count, string source, bool processRewards = true, long lifeTime = DefaultLifeTime)
        {
            // A zero or negative count creates nothing and pushes no event.
            if (count <= 0)
            {
                return;
            }

            if (processRewards)
            {
                var item = Definitions.Get<GameItem>(itemId);
                if (item is CoinsDef)
                {
                    // Coins make no mail entry; the whole count goes to the money module.
                    SharedLogic.Get<MoneyModule>().AddMoney((uint)count);
                    return;
                }

                if (item is BlackMarkDef)
                {
                    // The count is capped at MaxMarks before the byte cast, so a large count
                    // cannot wrap around.
                    SharedLogic.Get<BlackMarkModule>().AddMark((byte)Math.Min(count, BlackMarkModule.MaxMarks));
                    return;
                }
            }

            // Reached by every other item, and by coins and marks too when processRewards is
            // false; the source decides whether the entry never expires.
            Put(itemId, count, IsShopSource(source), false, lifeTime);
        }

        [SharedLogicCommand]
        public void AddLootbox(string lootboxId, int count, string source, bool isFromShop = false, long lifeTime = DefaultLifeTime)
        {
            if (count <= 0)
            {
                return;
            }

            // The caller's flag can mark a lootbox as a shop one even when the source does not.
            Put(lootboxId, count, isFromShop || IsShopSource(source), true, lifeTime);
        }

        [SharedLogicCommand]
        public void RemoveItem(MailObject mailObject)
        {
            // Matches by reference; the event is pushed only when the entry was in the list.
            if (State.MailObjects.Remove(mailObject))
            {
                SharedLogic.EventManager.PushEvent(new MailStorageUpdatedEvent());
            }
        }

        // Takes count items of the id, the soonest to expire first.
        [SharedLogicCommand]
        public void RemoveItem(string itemId, int count)
        {
            var objects = State.MailObjects.FindAll(m => m.ItemId == itemId);
            // FindAll returns a separate list, so removing from the state inside the loop is
            // allowed. Sorting by time left puts never-expiring shop entries last; with entries of
            // 3 and 5 and a count of 4, the first is emptied and removed and the second keeps 4.
            objects.Sort((a, b) => GetTimeLeft(a).CompareTo(GetTimeLeft(b)));
            foreach (var mailObject in objects)
            {
                if (count <= 0)
                {
                    break;
                }

                var taken = Math.Min(count, mailObject.Count.Value);
                mailObject.Count.Value -= taken;
                count -= taken;
                if (mailObject.Count.Value <= 0)
                {
                    State.MailObjects.Remove(mailObject);
                }
            }

            // Pushed even when no entry matched or count was zero.
            SharedLogic.EventManager.PushEvent(new MailStorageUpdatedEvent());
        }

        // Drops the items whose time is out.
        [SharedLogicCommand]
        public void CheckAllItems()
        {
            // RemoveAll returns how many entries went, so the event is pushed only when one
            // expired.
            if (State.MailObjects.RemoveAll(m => GetTimeLeft(m) <= 0) > 0)
            {
                SharedLogic.EventManager.PushEvent(new MailStorageUpdatedEvent());
            }
        }

        // Seconds left before the item expires.
        public long GetTimeLeft(MailObject mailObject)
        {
            // Shop entries and entries with a lifetime of zero or less never expire; long.MaxValue
            // also sorts them last in RemoveItem.
            if (mailObject.IsFromShop || mailObject.lifeTime <= 0)
            {
                return long.MaxValue;
            }

            // Integer division drops the remainder; an entry started 10000 timestamp units ago
            // with the default lifetime has 604790 seconds left, and the result never goes below
            // 0.
            var passed = (SharedTime.GetTimestamp() - mailObject.StartTime) / 1000;
            return Math.Max(0, mailObject.lifeTime - passed);
        }

        private void Put(string itemId, int count, bool isFromShop, bool isLootBox, long lifeTime)
        {
            // Count is made as a new SafeInt and given its value just after, before the entry
            // joins the list.
            var mailObject = new MailObject
            {
                ItemId = itemId,
                Count = new SafeInt(),
                StartTime = SharedTime.GetTimestamp(),
                lifeTime = lifeTime,
                IsFromShop = isFromShop,
                IsLootBox = isLootBox
            };
            mailObject.Count.Value = count;
            State.MailObjects.Add(mailObject);
            SharedLogic.EventManager.PushEvent(new MailStorageUpdatedEvent());
        }

        private static bool IsShopSource(string source)
        {
            // A null or empty source is never a shop source; otherwise it must equal a
            // ShopResource id or a SpecialOfferConfig Id.
            return !string.IsNullOrEmpty(source)
                && (Definitions.GetAll<ShopResource>().Exists(r => r.id == source)
                    || Definitions.GetAll<SpecialOfferConfig>().Exists(o => o.Id == source));
        }

        protected override void MakeDefaultStateProtected()
        {
            State = new MailStorageObject
            {
                MailObjects = new List<MailObject>()
            };
        }

        protected override void AfterSetState()
        {
            // A loaded state can hold a null list; this replaces it so the methods above can read
            // the list without a null check.
            if (State.MailObjects == null)
            {
                State.MailObjects = new List<MailObject>();
            }
        }
    }
}
