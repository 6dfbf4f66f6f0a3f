// Stand-in for the Unity engine: UnityEngine.Bounds.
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
        [JsonIgnore]
        public Vector3 extents { get { return size * 0.5f; } }
    }
}
