using ConcreteSharedLogic.Modules;
using MessagePack;
using SharedLogic;
using SharedLogic.Core;
using SharedLogic.ConcreteSharedLogic.src.Items;

namespace ConcreteSharedLogic.src
{
    /// <summary>
    /// MessagePack keys 0 to 2 fix the wire layout; renumbering them breaks reading existing
    /// deltas.
    /// </summary>
    [MessagePackObject]
    public class SaveDeltaStruct
    {
        [Key(0)] public int OwnHash;
        [Key(1)] public int HashAppliedTo;  // what hash of save this delta can be applied to
        [Key(2)] public byte[] Data;
    }
}
