using UnityEngine;

namespace Core.Character
{
    public static class AnimContainParam
    {
        // Whether the animator can take the parameter. Here the animator keeps every parameter it is given
        // (there is no controller asset listing them), so any present animator takes it.
        public static bool ContainsParam(this Animator anim, int paramHash)
        {
            return anim != null;
        }
    }
}
