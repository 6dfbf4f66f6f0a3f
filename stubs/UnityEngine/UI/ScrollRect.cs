// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect (keeps the scroll position it is given).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        private float _verticalNormalizedPosition = 1f;

        public RectTransform content { get; set; }

        public float verticalNormalizedPosition
        {
            get { return _verticalNormalizedPosition; }
            set { _verticalNormalizedPosition = Math.Clamp(value, 0f, 1f); }
        }
    }
}
