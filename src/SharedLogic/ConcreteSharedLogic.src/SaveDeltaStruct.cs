using Assets.Scripts.GameplayManager;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.Modules.Missions;
using MessagePack;
using SharedLogic;
using SharedLogic.Core;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.Core.src;

namespace ConcreteSharedLogic.src
{
    [MessagePackObject]
    public class SaveDeltaStruct
    {
        [Key(0)] public int OwnHash;
        [Key(1)] public int HashAppliedTo;  // what hash of save this delta can be applied to
        [Key(2)] public byte[] Data;
    }
}
