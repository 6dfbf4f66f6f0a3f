/*
 * Data row naming an island and an enemy, with two integer timing values, SpawnTime and
 * SpawnAfterFirst.
 */
using ExportLib;

namespace SharedLogic.ConcreteSharedLogic.src.Items
{
    [GooglePageRef("AGGROMOB")]
    public class AggroMobs
    {
        public string IslandName;
        public string EnemyName;
        public int SpawnTime;
        public int SpawnAfterFirst;
    }
}
