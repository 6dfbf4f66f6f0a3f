// Stand-in for the Unity engine: UnityEngine.AnimatorStateInfo. No state machine runs, so an animator is never
// in a named or tagged state and its state lasts no time.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float length
        {
            get { return 0f; }
        }

        public bool IsName(string name)
        {
            return false;
        }

        public bool IsTag(string tag)
        {
            return false;
        }
    }
}
