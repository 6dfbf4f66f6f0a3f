// Stand-in for the Unity engine: an animation clip's event, as data. When the state, trigger or bool parameter of
// that name plays, the animator sends the function to its object's scripts (UnityEngine.AnimationEvent's call).
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimatorClipEvent
    {
        public string state;
        public string function;
    }
}
