// Stand-in for the Unity engine: UnityEngine.UI.Image.
using System;

namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        private float _fillAmount = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Math.Clamp(value, 0f, 1f); }
        }

        public bool fillClockwise { get; set; } = true;

        public bool preserveAspect { get; set; }
    }
}
