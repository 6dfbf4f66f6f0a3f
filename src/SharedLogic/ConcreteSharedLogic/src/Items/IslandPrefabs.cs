/*
 * Row from the ISLANDPREFABS page. Like chests and mobs, it implements IIslandSpawnable by
 * returning its own Id and PrefabName fields; the remaining fields are plain integers.
 */
using ExportLib;

namespace SharedLogic.ConcreteSharedLogic.src.Items
{
    [GooglePageRef("ISLANDPREFABS")]
    public class IslandPrefabs : IIslandSpawnable
    {
        public string Id;
        public string DropId;
        public string PrefabName;
        public int ChopCount;
        public int ExpForChop;
        public int DurabilityCost;

        public string GetId()
        {
            return Id;
        }

        public string GetPrefabName()
        {
            return PrefabName;
        }
    }
}
