/*
 * Holds the player's skill points in a SafeInt and pushes a SkillPointsUpdateEvent after each
 * change that actually happens.
 */
using ConcreteSharedLogic.Modules;
using SharedLogic.Core;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    public class SkillpointsModule : ModuleBase<SkillpointsState>
    {
        public SkillpointsModule(SharedLogicCore sharedLogic) : base(sharedLogic)
        {
        }

        public uint GetPoints()
        {
            return (uint)State.Value.Value;
        }

        [SharedLogicCommand]
        public void AddPoints(uint points)
        {
            // Adding zero changes nothing, so no update event is sent.
            if (points == 0)
            {
                return;
            }

            State.Value.Value += (int)points;
            SharedLogic.EventManager.PushEvent(new SkillPointsUpdateEvent());
        }

        // Consumes only when enough points are there.
        [SharedLogicCommand]
        public bool Consume(uint points)
        {
            // With 5 points, consuming 7 returns false with no event and no change; consuming 5
            // leaves 0.
            if (GetPoints() < points)
            {
                return false;
            }

            State.Value.Value -= (int)points;
            SharedLogic.EventManager.PushEvent(new SkillPointsUpdateEvent());
            return true;
        }

        protected override void MakeDefaultStateProtected()
        {
            State = new SkillpointsState
            {
                Value = new SafeInt()
            };
            // The new SafeInt's value is set to zero explicitly, so a new game has no points.
            State.Value.Value = 0;
        }
    }
}
