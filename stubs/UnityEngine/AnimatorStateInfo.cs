// Stand-in for the Unity engine: UnityEngine.AnimatorStateInfo.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string _name;
        private readonly string _tag;

        internal AnimatorStateInfo(string name, string tag, float length)
        {
            _name = name;
            _tag = tag;
            this.length = length;
        }

        public float length { get; }

        public bool IsName(string name)
        {
            return _name != null && _name == name;
        }

        public bool IsTag(string tag)
        {
            return _tag != null && _tag == tag;
        }
    }
}
