// Stand-in for the Unity engine: UnityEngine.CharacterController. Nothing collides: Move applies the whole motion
// to the transform, and the controller never stands on ground.
namespace UnityEngine
{
    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        public float stepOffset { get; set; } = 0.3f;
        public float slopeLimit { get; set; } = 45f;
        public float skinWidth { get; set; } = 0.08f;
        public float minMoveDistance { get; set; } = 0.001f;

        public bool isGrounded { get { return false; } }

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
            transform.position = transform.position + motion;
            velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
        }
    }
}
