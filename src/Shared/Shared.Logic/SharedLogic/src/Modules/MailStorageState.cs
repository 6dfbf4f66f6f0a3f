/*
 * MessagePack-serializable mail storage: a list of mail entries, each holding an item id, count,
 * start time, lifetime and shop or loot-box flags, plus a field-less update event.
 */
using System.Collections.Generic;
using MessagePack;
using SharedLogic;

namespace ConcreteSharedLogic.Modules
{
    [MessagePackObject]
    public class MailObject
    {
        [Key(0)]
        public string ItemId;
        [Key(1)]
        public SafeInt Count;
        [Key(2)]
        public long StartTime;
        [Key(3)]
        public long lifeTime;
        [Key(4)]
        public bool IsFromShop;
        [Key(5)]
        public bool IsLootBox;
    }
    
    [MessagePackObject]
    public class MailStorageObject
    {
        [Key(0)]
        public  List<MailObject> MailObjects;
    }

    public class MailStorageUpdatedEvent
    {
    }
}
