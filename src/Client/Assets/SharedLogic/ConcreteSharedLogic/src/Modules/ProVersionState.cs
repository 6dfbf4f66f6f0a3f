/*
 * Stores one boolean flag serialized by MessagePack under key 0.
 */
using MessagePack;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    [MessagePackObject]
    public class ProVersionState
    {
        [Key(0)]
        public bool StartGiftSended;
    }
}
