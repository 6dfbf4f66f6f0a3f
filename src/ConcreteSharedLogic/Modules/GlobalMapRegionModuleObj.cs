/*
 * MessagePack-serialized state of the region module: the named regions with their active flags.
 */
using System.Collections.Generic;
using MessagePack;

namespace ConcreteSharedLogic.Modules
{
    [MessagePackObject]
    public class GlobalMapRegionModuleObj
    {
        [Key(0)]
        public List<Region> Regions;
    }
}
