/*
 * Holds three integer debug ids in a MessagePack-serialized state. The default state has all three
 * at zero, and GetInfo hands out the live object, so callers change it in place.
 */
using SharedLogic.Core;
using MessagePack;
using SharedLogic.SharedLogic.src.Core;
using ConcreteSharedLogic.src.Items;
using JM.LinqFaster;
using ConcreteSharedLogic.Modules;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    [MessagePackObject]
    public class DebugState
    {
        [Key(0)]
        public int DebugBoxId;
        [Key(1)]
        public int DebugOvenId;
        [Key(2)]
        public int DebugFactorieId;
    }

    public class DebugModule : ModuleBase<DebugState>
    {

        public DebugModule(SharedLogicCore sharedLogic) : base(sharedLogic) { }

        protected override void MakeDefaultStateProtected()
        {
            State = new DebugState();
        }

        public DebugState GetInfo() => State;

    }
}
