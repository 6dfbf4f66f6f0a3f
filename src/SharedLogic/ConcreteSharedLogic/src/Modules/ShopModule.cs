/*
 * Tracks purchase counts and refresh start times for shop items, keyed by a hash of each
 * ShopResource id. After state is set, UpdateItems adds a record for every ShopResource definition
 * not yet present. The purchase, counter and timer methods look records up by that hash and assume
 * one exists. State changes go through the SharedLogicCommand methods SetShopElement and
 * PurchaseItem, and purchases push a PurchaseElementEvent. Availability combines the remaining buy
 * count with the refresh countdown.
 */
using ConcreteSharedLogic.src.Items;
using MessagePack;
using SharedLogic;
using SharedLogic.Core;
using SharedLogic.Extensions;
using SharedLogic.SharedLogic.src.Core;
using System.Collections.Generic;
using System.Linq;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    /// <summary>
    /// Per-item record: Id is the hash of the resource id, not the id string, and StartRefresh is a
    /// millisecond timestamp measured against the resource's refresh timer.
    /// </summary>
    [MessagePackObject]
    public class ShopElement
    {
        [Key(0)]
        public long StartRefresh = 0;
        [Key(1)]
        public int PurchaseTimes = 0;
        [Key(2)]
        public int Id = 0;
    }

    [MessagePackObject]
    public class AllShopElements
    {
        [Key(0)]
        public List<ShopElement> AllElements;
    }

    public struct PurchaseElementEvent
    {
        public PurchaseElementEvent(ShopResource shopResource)
        {
            ShopResource = shopResource;
        }
        public ShopResource ShopResource { get; private set; }
    }

    public class ShopModule : ModuleBase<AllShopElements>
    {
        public ShopModule(SharedLogicCore sharedLogic) : base(sharedLogic)
        {
        }
        /// <summary>
        /// Repeats the existence check, so a duplicate id never adds a second record.
        /// </summary>
        [SharedLogicCommand]
        private void SetShopElement(ShopResource resource)
        {
            int hashItemId = HashHelper.ComputeHash(resource.id);
            if (State.AllElements.Exists(x => x.Id == hashItemId))
                return;
            State.AllElements.Add(new ShopElement()
            {
                Id = hashItemId,
                PurchaseTimes = 0,
                StartRefresh = 0
            });
        }

        [SharedLogicCommand]
        private void PurchaseItem(ShopElement element)
        {
            // Replaces each record whose Id matches and adds nothing when none matches; callers
            // here pass the same object they found in the list.
            for (int i = 0; i < State.AllElements.Count; i++)
            {
                if (State.AllElements[i].Id == element.Id)
                {
                    State.AllElements[i] = element;
                }
            }
        }

        /// <summary>
        /// Checks before issuing the command, so SetShopElement runs only for ids not yet tracked.
        /// </summary>
        public void SetElement(ShopResource resource)
        {
            int hashItemId = HashHelper.ComputeHash(resource.id);

            if (State.AllElements.Exists(x => x.Id == hashItemId))
                return;

            SetShopElement(resource);
        }

        /// <summary>
        /// Existing records keep their counts and timers; only missing definitions get a fresh
        /// record.
        /// </summary>
        internal void UpdateItems()
        {
            var resources = Definitions.GetAll<ShopResource>();
            foreach (var resource in resources)
            {
                SetElement(resource);
            }
        }
        /// <summary>
        /// Restarts the refresh countdown at the current time and counts one use before storing the
        /// record and raising the event.
        /// </summary>
        public void WatchAdElement(ShopResource resource)
        {

            int hashItemId = HashHelper.ComputeHash(resource.id);

            var item = State.AllElements.Find(x => x.Id == hashItemId);
            item.StartRefresh = SharedTime.GetTimestamp(true);
            item.PurchaseTimes++;
            PurchaseItem(item);
            SharedLogic.EventManager.PushEvent(new PurchaseElementEvent(resource));
        }

        /// <summary>
        /// Counts a purchase without touching StartRefresh, so the refresh countdown is unaffected.
        /// </summary>
        public void PurchaseElement(ShopResource resource)
        {
            int hashItemId = HashHelper.ComputeHash(resource.id);

            var item = State.AllElements.Find(x => x.Id == hashItemId);

            item.PurchaseTimes++;
           
            PurchaseItem(item);
            SharedLogic.EventManager.PushEvent(new PurchaseElementEvent(resource));
        }

        public void PurchaseElement(string resourceId)
        {

        }

        /// <summary>
        /// A PossibleBuyCounter of -1 means unlimited. Example: with a limit of 3, two purchases
        /// give true and three give false.
        /// </summary>
        public bool CanBuyCounter(ShopResource resource)
        {
            int hashItemId = HashHelper.ComputeHash(resource.id);

            var item = State.AllElements.Find(x => x.Id == hashItemId);
            return item.PurchaseTimes < resource.PossibleBuyCounter || resource.PossibleBuyCounter == -1;
        }

        /// <summary>
        /// Returns -1 for unlimited items, otherwise the limit minus purchases; e.g. limit 5 with 2
        /// purchases gives 3.
        /// </summary>
        public int BuyCounterLeft(ShopResource resource)
        {
            int hashItemId = HashHelper.ComputeHash(resource.id);
            if (resource.PossibleBuyCounter == -1)
                return -1;

            var item = State.AllElements.Find(x => x.Id == hashItemId);
            // Reached only when the limit is not -1; any limit below -1 falls through to -1.
            if (resource.PossibleBuyCounter > -1)
            {
                return resource.PossibleBuyCounter - item.PurchaseTimes;
            }
            return -1;
        }

        public int GetAvailableCount(IEnumerable<ShopResource> definitions)
        {
            int count = 0;
            foreach (var def in definitions)
            {
                if (IsAvailable(def))
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// An item is available when purchases remain and its refresh countdown has reached zero.
        /// </summary>
        public bool IsAvailable(ShopResource resource)
        {
            return CanBuyCounter(resource) && GetTimeLeft(resource) <= 0;
        }

        public int GetAvailableAdsCount(string shopType)
        {
            // Only enabled ad items of the given shop type are counted.
            var adsTypedNotEmptyDefinitions = from res in Definitions.GetAll<ShopResource>() where res.ShopType == shopType && res.Ads && res.Enabled select res;
            return GetAvailableCount(adsTypedNotEmptyDefinitions);
        }


        public int GetAvailableAdsCount()
        {
            var adsTypedNotEmptyDefinitions = from res in Definitions.GetAll<ShopResource>() where res.Ads && res.Enabled select res;
            return GetAvailableCount(adsTypedNotEmptyDefinitions);
        }

        public long GetTimeLeft(ShopResource resource)
        {
            int hashItemId = HashHelper.ComputeHash(resource.id);
            var item = State.AllElements.Find(x => x.Id == hashItemId);
            return GetTimeLeft(item.StartRefresh, resource.RefreshTimer);
        }

        /// <summary>
        /// Works in milliseconds and returns whole seconds, rounded down. Example: start 10000 ms
        /// and duration 30 s give a destination of 40000; at 25500 the result is 14500 / 1000 = 14.
        /// </summary>
        public long GetTimeLeft(long startTime, long itemDurationSec)
        {
            long itemDurationMs = itemDurationSec * 1000;
            long destTimestamp = startTime + itemDurationMs;
            long currentTimestamp = SharedTime.GetTimestamp(true);
            if (currentTimestamp >= destTimestamp)
                return 0;

            long timeleft = destTimestamp - currentTimestamp;
            return timeleft / 1000;

        }

        protected override void AfterSetState()
        {
            // Ensures every current ShopResource definition has a record before lookups run.
            UpdateItems();
        }

        protected override void MakeDefaultStateProtected()
        {
            State = new AllShopElements()
            {
                AllElements = new List<ShopElement>()
            };
        }

    }
}
