/*
 * One lootbox pack definition, bound to the SHOPLOOTBOX page; several packs can share one Id.
 */
using ExportLib;

namespace ConcreteSharedLogic.src.Items
{
    [GooglePageRef("SHOPLOOTBOX")]
    public class LootboxConfig
    {
        public string Id;
        public int Counter;
        public string InappID;
        public string IconName;
        public int RerollCount;
        public int[] RerollCosts;
        public string ResID;
    }
}
