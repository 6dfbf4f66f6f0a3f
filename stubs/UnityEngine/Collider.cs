// Stand-in for the Unity engine: UnityEngine.Collider. A collider fills a box in world space (its bounds),
// which the physics queries and the trigger step test.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        private static readonly List<Collider> _all = new List<Collider>();

        public Collider()
        {
            lock (_all)
            {
                _all.Add(this);
            }
        }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds();
                Vector3 low = local.min;
                Vector3 high = local.max;
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                Vector3 max = -min;
                for (int corner = 0; corner < 8; corner++)
                {
                    Vector3 point = transform.TransformPoint(new Vector3((corner & 1) == 0 ? low.x : high.x,
                        (corner & 2) == 0 ? low.y : high.y, (corner & 4) == 0 ? low.z : high.z));
                    min = new Vector3(Math.Min(min.x, point.x), Math.Min(min.y, point.y), Math.Min(min.z, point.z));
                    max = new Vector3(Math.Max(max.x, point.x), Math.Max(max.y, point.y), Math.Max(max.z, point.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        // The box the shape fills in the collider's own space.
        internal virtual Bounds LocalBounds()
        {
            return new Bounds(Vector3.zero, Vector3.one);
        }

        // The colliders that take part in physics now: enabled, on an active object in a scene.
        internal static List<Collider> Live()
        {
            lock (_all)
            {
                _all.RemoveAll(c => c._destroyed || (c.gameObject != null && c.gameObject._destroyed));
                return _all.FindAll(c => c.enabled && c.gameObject != null && c.gameObject.IsLiveActive);
            }
        }

        internal static void Clear()
        {
            lock (_all)
            {
                _all.Clear();
            }
        }
    }
}
