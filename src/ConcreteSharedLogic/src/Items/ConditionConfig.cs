/*
 * Plain data record for one condition: ids and type strings, an item and counter to compare, an
 * island pool and a cooldown.
 */
using ExportLib;

namespace ConcreteSharedLogic.src.Items
{
    [GooglePageRef("ISLANDGENERATOR")]
    public class ConditionConfig
    {
        public string ConditionID;
        public string ConditionType;
        public string TemporaryType;
        public string CompareType;
        public string ItemId;
        public int Counter;
        public string[] IslandPool;
        public int ConditionCooldown;
    }
}
