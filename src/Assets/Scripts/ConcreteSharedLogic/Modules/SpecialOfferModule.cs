/*
 * Keeps one runtime record per special offer config and moves each record through start, delay,
 * show, purchase and stop, taking limits and durations from SpecialOfferConfig definitions.
 * Records and configs are looked up by offer id with First, so a call with an id missing from
 * state or definitions throws InvalidOperationException. AfterSetState adds a record for each
 * config that has none, so every configured offer has a record once state is set. Config timers
 * are multiplied by 1000 to reach timestamp units, and time-left results are divided by 1000 to
 * return to timer units.
 */
using ConcreteSharedLogic.src.Items;
using SharedLogic;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.Core;
using SharedLogic.SharedLogic.src.Core;
using System.Collections.Generic;
using System.Linq;

namespace ConcreteSharedLogic.Modules
{
    public class SpecialOfferModule : ModuleBase<SpecialOfferObject>
    {
        public SpecialOfferModule(SharedLogicCore sharedLogic) : base(sharedLogic)
        {
        }

        [SharedLogicCommand]
        void AddItem(SpecialOffer offerObj)
        {
            // Appends without checking for an existing record with the same OfferId; AfterSetState
            // does that check before it calls here.
            State.SpecialOfferObjets.Add(offerObj);
        }

        public SpecialOffer GetTimerObject(string offerId) 
            => State.SpecialOfferObjets.First(x => x.OfferId == offerId);

        private void AddNewSpecialOffer(SpecialOfferConfig offerConfig) 
        {
            // A new record starts inactive and unshown, with zero timestamps and no purchases.
            var offer = new SpecialOffer
            {
                OfferId = offerConfig.Id,
                StartTime = 0,
                StartDelayTime =0,
                BuyCounter = 0,
            };

            AddItem(offer);
        }

        public void StartOffer(string offerId) 
        {
            var offer = State.SpecialOfferObjets.First(x => x.OfferId == offerId);
            var offerconfig = Definitions.GetAll<SpecialOfferConfig>().First(x => x.Id == offerId);
            // StartDelayTime marks when the delay countdown began, and StartTime is set to the end
            // of that delay; for example, DelayTimer 30 puts StartTime 30000 timestamp units
            // ahead.
            offer.StartDelayTime = SharedTime.GetTimestamp();
            offer.StartTime = SharedTime.GetTimestamp() + offerconfig.DelayTimer * 1000;
            offer.IsActiveOffer = true;
        }

        public void FirstShowOffer(string offerId)
        {
            var offer = State.SpecialOfferObjets.First(x => x.OfferId == offerId);
            // Overwrites the StartTime set by StartOffer, so the show window measured by
            // GetShowTimeLeft begins when the offer is first displayed.
            offer.StartTime = SharedTime.GetTimestamp();
            offer.IsOfferShowed = true;
        }

        public void StopOffer(string offerId) 
        {
            var offer = State.SpecialOfferObjets.First(x => x.OfferId == offerId);
            // Resetting BuyCounter lets a later StartOffer run the offer again with its full
            // purchase allowance.
            offer.BuyCounter = 0;
            offer.IsActiveOffer = false;
            offer.IsOfferShowed = false;
        }

        public void BuyOffer(string offerId)
        {
            var offer = State.SpecialOfferObjets.First(x => x.OfferId == offerId);

            // The counter is raised before the check, so the purchase that reaches the limit stops
            // the offer. With PossibleBuyCounter 3, the third call makes 3 < 3 false, and
            // StopOffer resets the counter to 0. A purchase made while the offer is inactive or
            // unshown also stops it.
            offer.BuyCounter++;
            if (!CanBuyOffer(offerId))
                StopOffer(offerId);
        }

        public int BuyCountLeft(string offerId) 
        {
            var offer = State.SpecialOfferObjets.First(x => x.OfferId == offerId);
            var offerconfig = Definitions.GetAll<SpecialOfferConfig>().First(x => x.Id == offerId);
            // Before any purchase, this equals PossibleBuyCounter.
            return offerconfig.PossibleBuyCounter - offer.BuyCounter;
        }

        public bool CanBuyOffer(string offerId)
        {
            var offer = State.SpecialOfferObjets.First(x => x.OfferId == offerId);
            var offerconfig = Definitions.GetAll<SpecialOfferConfig>().First(x => x.Id == offerId);

            // All three conditions must hold, so an offer that has started but has not yet been
            // displayed through FirstShowOffer cannot be bought.
            return IsOfferActive(offerId) && offer.BuyCounter < offerconfig.PossibleBuyCounter && offer.IsOfferShowed;
        }

        public bool CanShowOffer(string offerId)
        {
            var offer = State.SpecialOfferObjets.First(x => x.OfferId == offerId);
            // When DelayTimer is 0, GetDelayTimerLeft returns 0 without reading timestamps, so the
            // offer can be shown as soon as it is active.
            return IsOfferActive(offerId) && GetDelayTimerLeft(offerId) <= 0 && !offer.IsOfferShowed;
        }

        public List<string> GetActveOffersIds()
        {
            var list = new List<string>();
            foreach (var item in State.SpecialOfferObjets)
            {
                // An entry with lifeTime -1 is listed regardless of its active flag or remaining
                // show time.
                if ((item.IsActiveOffer && GetShowTimeLeft(item.OfferId) > 0) || item.lifeTime == -1)
                    list.Add(item.OfferId);
            }
            return list;
        }

        public SpecialOffer GetOffer(string offerId) 
            => State.SpecialOfferObjets.First(x => x.OfferId == offerId);

        public bool IsOfferActive(string offerId) 
        {
            var offer = State.SpecialOfferObjets.First(x => x.OfferId == offerId);
            return offer.IsActiveOffer;
        }

        public long GetCooldownTimeLeft(string offerId) 
        {
            var offer = State.SpecialOfferObjets.First(x => x.OfferId == offerId);
            var offerconfig = Definitions.GetAll<SpecialOfferConfig>().First(x => x.Id == offerId);
            // The cooldown ends Timer plus CooldownTimer after StartTime. For example, StartTime
            // 1000, Timer 60 and CooldownTimer 30 give an end of 91000.
            return GetTimeLeft(offer.StartTime + offerconfig.Timer * 1000 , offerconfig.CooldownTimer);
        }

        public long GetShowTimeLeft(string offerId)
        {
            var offer = State.SpecialOfferObjets.First(x => x.OfferId == offerId);
            var offerconfig = Definitions.GetAll<SpecialOfferConfig>().First(x => x.Id == offerId);
            return GetTimeLeft(offer.StartTime, offerconfig.Timer);
        }

        public long GetDelayTimerLeft(string offerId)
        {
            var offer = State.SpecialOfferObjets.First(x => x.OfferId == offerId);
            var offerconfig = Definitions.GetAll<SpecialOfferConfig>().First(x => x.Id == offerId);
            return offerconfig.DelayTimer == 0? 0 : GetTimeLeft(offer.StartDelayTime, offerconfig.DelayTimer);
        }

        private long GetTimeLeft(long startTime, long timerCounter)
        {
            // Example: startTime 10000 and timerCounter 5 give an end of 15000. At now 12500 the
            // result is 2500 / 1000 = 2, truncated. From 15000 on the result is 0, never negative.
            var end = startTime + timerCounter * 1000;
            var now = SharedTime.GetTimestamp();
            if (now >= end)
                return 0;
            return (end - now) / 1000;
        }

        protected override void AfterSetState()
        {
            var listOfConfigsSpecialOffers = Definitions.GetAll<SpecialOfferConfig>();
            foreach (var specialOfferConfig in listOfConfigsSpecialOffers)
            {
                // Records already loaded are kept as they are. Records whose id no longer has a
                // config also stay in the list.
                if (State.SpecialOfferObjets.Exists(x => x.OfferId == specialOfferConfig.Id))
                    continue;

                AddNewSpecialOffer(specialOfferConfig);
            }
        }

        protected override void MakeDefaultStateProtected()
        {
            State = new SpecialOfferObject
            {
                SpecialOfferObjets = new List<SpecialOffer>()
            };
        }
    }
}
