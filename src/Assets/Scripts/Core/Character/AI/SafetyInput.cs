/*
 * Drives a non-attacking animal through a finite state machine with four states: wait, walk, flee
 * and dead. The state logic lives in the serialized state objects. The machine is created with
 * this component as its owner. This component exposes the animator, path follower, destination
 * setter, transform, flee flag, wander-point picking and player detection through public methods.
 * Awake builds the machine and registers every state, Start enters Wait, and Update ticks the
 * machine once per frame.
 */
using FSM;
using GALMEZA;
using Pathfinding;
using UnityEngine;

namespace Core.Character.AI
{
    // The mind of an animal that does not attack: it waits, walks about, and runs from the player who comes near.
    public class SafetyInput : MonoBehaviour
    {
        public enum States
        {
            Wait,
            Walk,
            Flee,
            Dead
        }

        /// <summary>
        /// The state objects are serialized so their settings come from the Inspector, and Awake
        /// registers these same instances with the machine.
        /// </summary>
        [SerializeField] private AnimalSafetyWait _waitState = new AnimalSafetyWait();
        [SerializeField] private AnimalSafetyWalk _walkState = new AnimalSafetyWalk();
        [SerializeField] private AnimalSafetyFlee _fleeState = new AnimalSafetyFlee();
        [SerializeField] private AnimalSafetyDead _deadState = new AnimalSafetyDead();

        private FiniteStateMachine<SafetyInput, States> _fsm;
        private Animator _animator;
        private AIPath _aiPath;
        private AIDestinationSetter _destSetter;
        /// <summary>
        /// Only SetFleed changes this flag and only GetFleed reads it; nothing else in this class
        /// uses it.
        /// </summary>
        private bool _isFleed;

        private void Awake()
        {
            // The animator may sit on a child object, but GetComponent finds the path and
            // destination components only on this object itself.
            _animator = GetComponentInChildren<Animator>();
            _aiPath = GetComponent<AIPath>();
            _destSetter = GetComponent<AIDestinationSetter>();

            // Awake runs before Start, so every state is registered by the time Start first calls
            // ChangeState(Wait).
            _fsm = new FiniteStateMachine<SafetyInput, States>(this);
            _fsm.RegisterState(_waitState);
            _fsm.RegisterState(_walkState);
            _fsm.RegisterState(_fleeState);
            _fsm.RegisterState(_deadState);
        }

        private void Start()
        {
            _fsm.ChangeState(States.Wait);
        }

        private void Update()
        {
            _fsm.Update();
        }

        public void ChangeState(States state)
        {
            _fsm.ChangeState(state);
        }

        public Animator GetAnimator()
        {
            return _animator;
        }

        public Transform GetSelfTransform()
        {
            return transform;
        }

        public AIPath GetAIPath()
        {
            return _aiPath;
        }

        public AIDestinationSetter GetDestSetter()
        {
            return _destSetter;
        }

        public bool GetFleed()
        {
            return _isFleed;
        }

        public void SetFleed(bool isFleed)
        {
            _isFleed = isFleed;
        }

        // A point on the walkable ground within the radius around the animal.
        public bool GetRandomNavPoint(float radius, out Vector3 point)
        {
            // insideUnitSphere scaled by radius gives an offset no longer than radius, and zeroing
            // y keeps it flat. For example, radius 10 and a sphere point (0.3, 0.8, -0.4) give (3,
            // 0, -4), which is 5 units away.
            Vector3 offset = UnityEngine.Random.insideUnitSphere * radius;
            offset.y = 0f;
            // GetNearest snaps the guess to the closest point on the pathfinding graph. The result
            // can therefore lie outside the radius, or on the animal's own spot.
            point = AstarPath.active.GetNearest(transform.position + offset).position;
            // Returns false only when the snapped point is exactly the animal's current position.
            return Vector3.Distance(point, transform.position) > 0f;
        }

        // The player is an enemy when closer than the small radius, or closer than the large one and in sight.
        public bool FindEnemy(float minRadius, float maxRadius, float fovAngle)
        {
            // Looks the player up by tag on every call; returns false when no object is tagged
            // Player.
            var player = GameObject.FindWithTag("Player");
            if (player == null)
            {
                return false;
            }

            float distance = Vector3.Distance(player.transform.position, transform.position);
            // Inside minRadius the player counts as found whichever way the animal faces.
            if (distance < minRadius)
            {
                return true;
            }

            // Between the two radii the player must also be within half of fovAngle of the forward
            // direction. At or beyond maxRadius the player is never found.
            return distance < maxRadius && InFOV.IsInFOVInAngles(transform, player.transform, fovAngle);
        }
    }
}
