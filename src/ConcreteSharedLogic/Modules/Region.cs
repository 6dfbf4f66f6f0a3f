/*
 * MessagePack-serialized region: a name, used to find it, and an active flag.
 */
using MessagePack;

namespace ConcreteSharedLogic.Modules
{
    [MessagePackObject]
    public class Region
    {
        [Key(0)]
        public string Name;
        [Key(1)]
        public bool IsActive;
    }
}
