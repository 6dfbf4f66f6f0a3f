// Stand-in for the Unity engine: UnityEngine.Bounds (an axis-aligned box).
using Newtonsoft.Json;

namespace UnityEngine
{
    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
        /// <summary>
        /// extents, min and max are read-only here and are left out of JSON; Unity's Bounds lets
        /// each of them be set.
        /// </summary>
        [JsonIgnore]
        public Vector3 extents { get { return size * 0.5f; } }
        [JsonIgnore]
        public Vector3 min { get { return center - extents; } }
        [JsonIgnore]
        public Vector3 max { get { return center + extents; } }

        public bool Intersects(Bounds other)
        {
            Vector3 low = min;
            Vector3 high = max;
            Vector3 otherLow = other.min;
            Vector3 otherHigh = other.max;
            return low.x <= otherHigh.x && high.x >= otherLow.x && low.y <= otherHigh.y && high.y >= otherLow.y
                && low.z <= otherHigh.z && high.z >= otherLow.z;
        }

        // The point of the box nearest to the given one.
        public Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 low = min;
            Vector3 high = max;
            return new Vector3(Mathf.Clamp(point.x, low.x, high.x), Mathf.Clamp(point.y, low.y, high.y),
                Mathf.Clamp(point.z, low.z, high.z));
        }
    }
}
