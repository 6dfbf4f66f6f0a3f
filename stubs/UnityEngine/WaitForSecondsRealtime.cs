// Stand-in for the Unity engine: UnityEngine.WaitForSecondsRealtime (waits in unscaled time).
namespace UnityEngine
{
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly double _waitUntil;

        public WaitForSecondsRealtime(float time)
        {
            // The wait is timed from construction here, unlike Unity, which starts it on the first
            // keepWaiting check.
            _waitUntil = Time.RealtimeAsDouble + time;
        }

        public override bool keepWaiting
        {
            get { return !Time.HasReached(_waitUntil, true); }
        }
    }
}
