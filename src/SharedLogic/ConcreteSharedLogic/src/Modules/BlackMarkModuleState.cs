/*
 * MessagePack state with one SafeByte at key 0. Renumbering that key breaks reading data that was
 * already serialized.
 */
using MessagePack;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    [MessagePackObject]
    public class BlackMarkModuleState
    {
        [Key(0)] public SafeByte AmountOfMarks;
    }
}
