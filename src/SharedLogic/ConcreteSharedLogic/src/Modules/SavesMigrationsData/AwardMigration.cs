/*
 * Declares MessagePack-serializable shapes for older save data: an unsigned skillpoint value,
 * energy counters and timestamps, and mail entries held in a list container. Each field is bound
 * to a fixed integer key, so serialized data is matched by key position rather than by field name.
 */
using MessagePack;

namespace SharedLogic.ConcreteSharedLogic.src.Modules.SavesMigrationsData
{
    [MessagePackObject]
    public sealed class SkillpointsStateOld
    {
        /// <summary>
        /// Stored as a plain uint, unlike the SafeInt under the same key in SkillpointsState.
        /// </summary>
        [Key(0)]
        public uint Value;
    }

    [MessagePackObject]
    public class EnergyOld
    {
        [Key(0)]
        public int CurrentEnergy;
        [Key(1)]
        public int MaxEnergy;
        [Key(2)]
        public long TimeToGetEnergy;
        [Key(3)]
        public long StartEnergyRefreshTime;
        [Key(4)]
        public long EnergyRewardTimerStart;
        [Key(5)]
        public int EnergyRewardCount;
    }

    [MessagePackObject]
    public class MailObjectOld
    {
        [Key(0)]
        public string ItemId;
        [Key(1)]
        public int Count;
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
    public class MailStorageObjectOld
    {
        [Key(0)]
        public System.Collections.Generic.List<MailObjectOld> MailObjects;
    }
}
