/*
 * Stores a start timestamp in serialized state and measures elapsed time from it in SharedTime
 * timestamp units. GetStartTime treats a zero StartTime as unset and fills it with the current
 * timestamp, so a state with no start time gets one on first read. Reset replaces the state, which
 * restarts the clock at the current time.
 */
using MessagePack;
using SharedLogic;
using SharedLogic.Core;
using SharedLogic.SharedLogic.src.Core;

namespace ConcreteSharedLogic.Modules
{
    [MessagePackObject]
    public class TimeStorage
    {
        [Key(0)]
        public long StartTime;
    }

    public class TimeModule : ModuleBase<TimeStorage>
    {

        public TimeModule(SharedLogicCore sharedLogic) : base(sharedLogic)
        {
        }

        internal long GetTimeSinceStart()
        {
            var start = GetStartTime();
            long diff = SharedTime.GetTimestamp() - start;
            return diff;
        }

        internal long GetStartTime()
        {
            if (State.StartTime == 0)
            {
                State.StartTime = SharedTime.GetTimestamp();
            }

            return State.StartTime;
        }

        [SharedLogicCommand]
        internal void Reset()
        {
            MakeDefaultStateProtected();
        }
        protected override void MakeDefaultStateProtected()
        {
            State = new TimeStorage
            {
                StartTime = SharedTime.GetTimestamp()
            };
        }
    }
}
