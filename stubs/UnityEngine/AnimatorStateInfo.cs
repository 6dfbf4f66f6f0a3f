// Stand-in for the Unity engine: UnityEngine.AnimatorStateInfo. A state is known by its name only: it has no tag
// and lasts no time.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly int _nameHash;

        internal AnimatorStateInfo(int nameHash)
        {
            _nameHash = nameHash;
        }

        public float length
        {
            get { return 0f; }
        }

        public bool IsName(string name)
        {
            return _nameHash != 0 && Animator.StringToHash(name) == _nameHash;
        }

        public bool IsTag(string tag)
        {
            return false;
        }
    }
}
