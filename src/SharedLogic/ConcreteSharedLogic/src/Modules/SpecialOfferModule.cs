/*
 * Declares MessagePack-serializable special offer records, each with an id, start time, lifetime,
 * active and shown flags, purchase count and start delay, collected in a list container. Fields
 * are bound to fixed integer keys.
 */
using MessagePack;
using System.Collections.Generic;

namespace ConcreteSharedLogic.Modules
{
    [MessagePackObject]
    public class SpecialOffer
    {
        [Key(0)]
        public string OfferId;
        [Key(1)]
        public long StartTime;
        [Key(2)]
        public long lifeTime;
        [Key(3)]
        public bool IsActiveOffer;
        [Key(4)]
        public int BuyCounter = 0;
        [Key(5)]
        public bool IsOfferShowed = false;
        [Key(6)]
        public long StartDelayTime = 0;
    }

    [MessagePackObject]
    public class SpecialOfferObject
    {
        [Key(0)]
        public List<SpecialOffer> SpecialOfferObjets;
    }
}
