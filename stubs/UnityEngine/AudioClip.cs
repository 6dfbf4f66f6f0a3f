// Stand-in for the Unity engine: UnityEngine.AudioClip (no sound data: a blank clip lasts no time).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }
}
