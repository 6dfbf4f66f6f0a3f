/*
 * MessagePack-serialized record of one placed piece of furniture: its local position and rotation,
 * a byte type ID and an int ID.
 */
using MessagePack;
using SharedLogic.ConcreteSharedLogic.src.Modules;

namespace ConcreteSharedLogic.Modules
{
    [MessagePackObject]
    public class FurnitureContainer
    {
        [Key(0)]
        public SharedVector3 LocalPosition;
        [Key(1)]
        public SharedVector3 LocalRotation;
        [Key(2)]
        public byte ID;
        [Key(3)]
        public int IntID;
    }
}
