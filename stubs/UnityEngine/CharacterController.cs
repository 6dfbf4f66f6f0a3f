// Stand-in for the Unity engine: UnityEngine.CharacterController. Move first pushes the controller's box out of the solid
// colliders it overlaps, the shortest way (Unity's overlap recovery), then goes along each axis in turn until the box
// meets a solid collider, so it slides along walls, steps onto low edges and stands on the ground (no slopes).
namespace UnityEngine
{
    public class CharacterController : Collider
    {
        private bool _grounded;

        public Vector3 center { get; set; }
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        public float stepOffset { get; set; } = 0.3f;
        public float slopeLimit { get; set; } = 45f;
        public float skinWidth { get; set; } = 0.08f;
        public float minMoveDistance { get; set; } = 0.001f;

        // Whether the last move down was stopped by what is below.
        public bool isGrounded { get { return _grounded; } }

        // The speed of the last move.
        public Vector3 velocity { get; private set; }

        public void Move(Vector3 motion)
        {
            if (!enabled)
            {
                return;
            }
            if (motion.magnitude < minMoveDistance)
            {
                velocity = Vector3.zero;
                return;
            }
            transform.position += Physics.OverlapRecovery(this);
            Vector3 start = transform.position;
            Vector3 down = new Vector3(0f, motion.y, 0f);
            float fall = Physics.FreeDistance(this, down);
            _grounded = motion.y < 0f && fall < -motion.y;
            transform.position = start + down.normalized * fall;
            foreach (Vector3 along in new[] { new Vector3(motion.x, 0f, 0f), new Vector3(0f, 0f, motion.z) })
            {
                float free = Physics.FreeDistance(this, along);
                Vector3 step = Vector3.up * stepOffset;
                Vector3 before = transform.position;
                if (free < along.magnitude && Physics.FreeDistance(this, step) >= stepOffset)
                {
                    // A low edge in the way is stepped up onto, as far as stepOffset; the next move down lands on it.
                    transform.position = before + step;
                    float raised = Physics.FreeDistance(this, along);
                    transform.position = before;
                    if (raised > free)
                    {
                        before = before + step;
                        free = raised;
                    }
                }
                transform.position = before + along.normalized * free;
            }
            velocity = Time.deltaTime > 0f ? (transform.position - start) / Time.deltaTime : Vector3.zero;
        }

        internal override Bounds LocalBounds()
        {
            return new Bounds(center, new Vector3(radius * 2f, System.Math.Max(height, radius * 2f), radius * 2f));
        }
    }
}
