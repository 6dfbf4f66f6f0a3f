/*
 * Holds the skillpoint count as a SafeInt under MessagePack key 0.
 */
using MessagePack;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    [MessagePackObject]
    public sealed class SkillpointsState
    {
        [Key(0)]
        public SafeInt Value;
    }
}
