// Stand-in for the Unity engine: UnityEngine.Physics. Plain: each collider is the box of its bounds; the queries
// test those boxes, and the trigger step raises OnTriggerEnter/Exit when a trigger's box meets another's. No forces.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int AllLayers = -1;

        private static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// This is read-only here, whereas Unity lets scripts set Physics.gravity.
        /// </summary>
        public static Vector3 gravity { get; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = Cast(origin, direction, Vector3.zero, maxDistance, layerMask, queryTriggerInteraction, false);
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity,
            int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // The hits come sorted by distance, nearest first, while Unity leaves the order of
            // RaycastAll's results undefined.
            return Cast(origin, direction, Vector3.zero, maxDistance, layerMask, queryTriggerInteraction, false).ToArray();
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity,
            int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
        }

        // As in Unity, colliders the sphere overlaps where it starts are hit at distance 0.
        public static int SphereCastNonAlloc(Ray ray, float radius, RaycastHit[] results, float maxDistance = Mathf.Infinity,
            int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // The sphere is swept as an axis-aligned cube whose half size is the radius, so it
            // also hits what only the cube's corners reach. When there are more hits than the
            // array holds, the nearest are kept, where Unity promises no order.
            List<RaycastHit> hits = Cast(ray.origin, ray.direction, Vector3.one * radius, maxDistance, layerMask, queryTriggerInteraction, true);
            int count = Math.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, count);
            return count;
        }

        public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction,
            float maxDistance = Mathf.Infinity, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // Unity sweeps the true capsule, but here the axis-aligned box that encloses both end
            // spheres is swept, so hits can come sooner or where the capsule would pass by.
            Vector3 half = Abs(point1 - point2) * 0.5f + Vector3.one * radius;
            return Cast((point1 + point2) * 0.5f, direction, half, maxDistance, layerMask, queryTriggerInteraction, true).ToArray();
        }

        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation,
            float maxDistance = Mathf.Infinity, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // A rotated box is replaced by the axis-aligned box that encloses it, so it can hit
            // what Unity's oriented box would miss.
            Vector3 half = BoxOf(center, halfExtents, orientation).extents;
            return Cast(center, direction, half, maxDistance, layerMask, queryTriggerInteraction, true).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Candidates(layerMask, queryTriggerInteraction)
                .FindAll(c => Vector3.Distance(c.bounds.ClosestPoint(position), position) <= radius).ToArray();
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Collider[] found = OverlapSphere(position, radius, layerMask, queryTriggerInteraction);
            int count = Math.Min(found.Length, results.Length);
            Array.Copy(found, results, count);
            return count;
        }

        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // As in BoxCastAll, the oriented box is tested as its enclosing axis-aligned box.
            Bounds box = BoxOf(center, halfExtents, orientation);
            return Candidates(layerMask, queryTriggerInteraction).Exists(c => c.bounds.Intersects(box));
        }

        // The fixed step: a trigger and another collider, one of them on a body (a Rigidbody or a CharacterController),
        // get OnTriggerEnter when their boxes meet and OnTriggerExit when they part while both still take part.
        internal static void Simulate()
        {
            List<Collider> live = Collider.Live();
            List<Bounds> boxes = live.ConvertAll(c => c.bounds);
            List<Component> bodies = live.ConvertAll(BodyOf);
            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            // Only enter and exit are raised. Unity also sends OnTriggerStay each step while a
            // pair keeps touching, and this stub never does.
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    bool onBody = !ReferenceEquals(bodies[i], null) || !ReferenceEquals(bodies[j], null);
                    if ((live[i].isTrigger || live[j].isTrigger) && onBody && !ReferenceEquals(bodies[i], bodies[j])
                        && boxes[i].Intersects(boxes[j]))
                    {
                        touching.Add((live[i], live[j]));
                    }
                }
            }
            HashSet<Collider> liveSet = new HashSet<Collider>(live);
            foreach ((Collider a, Collider b) in _touching)
            {
                if (!touching.Contains((a, b)) && liveSet.Contains(a) && liveSet.Contains(b))
                {
                    Messages.Send(a.gameObject, "OnTriggerExit", b);
                    Messages.Send(b.gameObject, "OnTriggerExit", a);
                }
            }
            HashSet<(Collider, Collider)> before = _touching;
            _touching = touching;
            foreach ((Collider a, Collider b) in touching)
            {
                if (!before.Contains((a, b)))
                {
                    Messages.Send(a.gameObject, "OnTriggerEnter", b);
                    Messages.Send(b.gameObject, "OnTriggerEnter", a);
                }
            }
        }

        internal static void Reset()
        {
            _touching.Clear();
            Collider.Clear();
        }

        // How far the mover's box goes along the motion before it meets a solid collider outside its own hierarchy.
        internal static float FreeDistance(Collider mover, Vector3 motion)
        {
            Bounds box = mover.bounds;
            float distance = motion.magnitude;
            foreach (Collider other in Candidates(AllLayers, QueryTriggerInteraction.Ignore))
            {
                bool inside;
                if (!IsIn(other.transform, mover.transform)
                    && Sweep(other.bounds, box.center, motion.normalized, box.extents, distance, out float hit, out Vector3 normal, out inside)
                    && !inside)
                {
                    distance = Math.Max(0f, hit - 0.001f);
                }
            }
            return distance;
        }

        // Unity's overlap recovery: the shortest push along an axis that takes the mover's box out of the solid colliders
        // it overlaps (outside its own hierarchy) to where it overlaps none; zero when it overlaps none.
        internal static Vector3 OverlapRecovery(Collider mover)
        {
            Bounds box = mover.bounds;
            // Boxes that only touch do not overlap: the tests take the mover's box a hair smaller.
            Bounds inner = new Bounds(box.center, box.size - Vector3.one * 0.02f);
            List<Bounds> solids = Candidates(AllLayers, QueryTriggerInteraction.Ignore)
                .FindAll(c => !IsIn(c.transform, mover.transform)).ConvertAll(c => c.bounds);
            List<Vector3> pushes = new List<Vector3>();
            foreach (Bounds solid in solids.FindAll(s => s.Intersects(inner)))
            {
                pushes.Add(new Vector3(solid.max.x - box.min.x, 0f, 0f));
                pushes.Add(new Vector3(solid.min.x - box.max.x, 0f, 0f));
                pushes.Add(new Vector3(0f, solid.max.y - box.min.y, 0f));
                pushes.Add(new Vector3(0f, solid.min.y - box.max.y, 0f));
                pushes.Add(new Vector3(0f, 0f, solid.max.z - box.min.z));
                pushes.Add(new Vector3(0f, 0f, solid.min.z - box.max.z));
            }
            pushes.Sort((a, b) => a.magnitude.CompareTo(b.magnitude));
            Vector3 push = pushes.Find(p => !solids.Exists(s => s.Intersects(new Bounds(inner.center + p, inner.size))));
            return push + push.normalized * 0.001f;
        }

        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, Vector3 half, float maxDistance, int layerMask,
            QueryTriggerInteraction queryTriggerInteraction, bool hitsWhereItStarts)
        {
            direction = direction.normalized;
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider collider in Candidates(layerMask, queryTriggerInteraction))
            {
                Bounds bounds = collider.bounds;
                if (Sweep(bounds, origin, direction, half, maxDistance, out float distance, out Vector3 normal, out bool inside)
                    && (hitsWhereItStarts || !inside))
                {
                    // For a collider the shape starts inside, Unity gives the zero vector as the
                    // hit point, but this stub gives the bounds' closest point to the origin
                    // instead.
                    hits.Add(new RaycastHit(bounds.ClosestPoint(origin + direction * distance), normal, distance, collider));
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        private static List<Collider> Candidates(int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Collider.Live().FindAll(c => (layerMask & (1 << c.gameObject.layer)) != 0
                && !(c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore));
        }

        // Where a box of that half size, moving from the origin along the direction, first meets the bounds (slab test).
        private static bool Sweep(Bounds bounds, Vector3 origin, Vector3 direction, Vector3 half, float maxDistance,
            out float distance, out Vector3 normal, out bool inside)
        {
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { direction.x, direction.y, direction.z };
            float[] low = { bounds.min.x - half.x, bounds.min.y - half.y, bounds.min.z - half.z };
            float[] high = { bounds.max.x + half.x, bounds.max.y + half.y, bounds.max.z + half.z };
            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            int axis = -1;
            distance = 0f;
            normal = -direction;
            inside = false;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-7f)
                {
                    if (o[i] < low[i] || o[i] > high[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (low[i] - o[i]) / d[i];
                float t2 = (high[i] - o[i]) / d[i];
                if (Math.Min(t1, t2) > enter)
                {
                    enter = Math.Min(t1, t2);
                    axis = i;
                }
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            if (enter > exit || exit < 0f || enter > maxDistance)
            {
                return false;
            }
            inside = enter < 0f;
            if (!inside)
            {
                distance = enter;
                float[] n = new float[3];
                n[axis] = -Math.Sign(d[axis]);
                normal = new Vector3(n[0], n[1], n[2]);
            }
            return true;
        }

        private static Component BodyOf(Collider collider)
        {
            return collider is CharacterController ? collider : (Component)collider.GetComponentInParent<Rigidbody>();
        }

        private static bool IsIn(Transform node, Transform ancestor)
        {
            for (; node != null; node = node.parent)
            {
                if (ReferenceEquals(node, ancestor))
                {
                    return true;
                }
            }
            return false;
        }

        private static Bounds BoxOf(Vector3 center, Vector3 halfExtents, Quaternion orientation)
        {
            Vector3 half = Abs(orientation * new Vector3(halfExtents.x, 0f, 0f)) + Abs(orientation * new Vector3(0f, halfExtents.y, 0f))
                + Abs(orientation * new Vector3(0f, 0f, halfExtents.z));
            return new Bounds(center, half * 2f);
        }

        private static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        }
    }
}
