// Stand-in for the Unity engine: UnityEngine.RectTransform (size, pivot and anchored position; the anchored position is the local x and y).
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        internal Vector2 _sizeDelta = new Vector2(100f, 100f);
        internal Vector2 _pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(_localPosition.x, _localPosition.y); }
            set { _localPosition = new Vector3(value.x, value.y, _localPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { _sizeDelta = value; }
        }

        public Vector2 pivot
        {
            get { return _pivot; }
            set { _pivot = value; }
        }

        /// <summary>
        /// There are no anchors, so sizeDelta serves as the whole size. In Unity that holds only
        /// when both anchors coincide, and a stretched rectangle would measure differently.
        /// </summary>
        public Rect rect
        {
            get { return new Rect(-_pivot.x * _sizeDelta.x, -_pivot.y * _sizeDelta.y, _sizeDelta.x, _sizeDelta.y); }
        }

        public Vector2 offsetMin
        {
            get
            {
                Vector2 position = anchoredPosition;
                return new Vector2(position.x - _sizeDelta.x * _pivot.x, position.y - _sizeDelta.y * _pivot.y);
            }
            set
            {
                SetEdges(value, offsetMax);
            }
        }

        public Vector2 offsetMax
        {
            get
            {
                Vector2 position = anchoredPosition;
                return new Vector2(position.x + _sizeDelta.x * (1f - _pivot.x), position.y + _sizeDelta.y * (1f - _pivot.y));
            }
            set
            {
                SetEdges(offsetMin, value);
            }
        }

        private void SetEdges(Vector2 min, Vector2 max)
        {
            _sizeDelta = new Vector2(max.x - min.x, max.y - min.y);
            anchoredPosition = new Vector2(min.x + _sizeDelta.x * _pivot.x, min.y + _sizeDelta.y * _pivot.y);
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal)
            {
                _sizeDelta = new Vector2(size, _sizeDelta.y);
            }
            else
            {
                _sizeDelta = new Vector2(_sizeDelta.x, size);
            }
        }
    }
}
