/*
 * Row from the RANDOMISLAND page that gives an island name, an integer LifeTime and a
 * CanReachInTime flag.
 */
using ExportLib;

namespace SharedLogic.ConcreteSharedLogic.src.Items
{
    [GooglePageRef("RANDOMISLAND")]
    public class RandomIslandConfig
    {
        public string IslandName;
        public int LifeTime;
        public bool CanReachInTime;
    }
}
