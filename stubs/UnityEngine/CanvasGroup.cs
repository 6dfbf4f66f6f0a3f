// Stand-in for the Unity engine: UnityEngine.CanvasGroup.
using System;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        private float _alpha = 1f;

        public float alpha
        {
            get { return _alpha; }
            set { _alpha = Math.Clamp(value, 0f, 1f); }
        }
    }
}
