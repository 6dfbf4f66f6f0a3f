// Stand-in for the Unity engine: UnityEngine.Rect.
using Newtonsoft.Json;

namespace UnityEngine
{
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// In this stub size is read-only, while Unity's can also be set.
        /// </summary>
        [JsonIgnore]
        public Vector2 size { get { return new Vector2(width, height); } }
    }
}
