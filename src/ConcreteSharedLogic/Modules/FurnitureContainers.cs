/*
 * MessagePack-serialized wrapper around the array of placed furniture that FurnitureModule keeps
 * as its state.
 */
using MessagePack;

namespace ConcreteSharedLogic.Modules
{
    [MessagePackObject]
    public class FurnitureContainers
    {
        [Key(0)]
        public FurnitureContainer[] Containers;
    }
}
