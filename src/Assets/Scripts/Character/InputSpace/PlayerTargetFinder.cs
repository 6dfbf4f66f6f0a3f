/*
 * Toggles an aiming mode with a button. While it is on, each frame picks the nearest damageable
 * mob within range, inside a view angle from the head bone and not hidden behind border layers.
 * One helper transform is moved above that mob and pushed to PlayerInput every frame. Null is
 * pushed when aiming is off or nothing qualifies, so aim falls back to the mouse.
 */
using Core.Environments;
using CustomInput;
using UnityEngine;
using UnityEngine.AI;


namespace Core.Character.InputSpace
{
    [RequireComponent(typeof(PlayerInput))]
    [RequireComponent(typeof(Animator))]
    public class PlayerTargetFinder : MonoBehaviour
    {
        [SerializeField] private LayerMask _enemyLayers, _borderLayers;
        [SerializeField] private float _radius = 20, _inFOVAngle = 90;
        [SerializeField] private string _targetTag = "Enemy", _aimingButtonName = "Aiming";

        private bool _isActive;

        private Transform _headTrans;
        private Transform _currentTargetTrans, _tempTargetTrans;

        private PlayerInput _playerInput;

        public bool IsActive()
        {
            return _isActive;
        }

        public Transform GetTargetTrans()
        {
            return _currentTargetTrans;
        }


        /// <summary>
        /// A new helper object is made on each enable and destroyed on disable; every target reuses
        /// it.
        /// </summary>
        void OnEnable()
        {
            _tempTargetTrans = new GameObject("TargetFinderTempTarget").transform;
        }

        void OnDisable()
        {
            if (_tempTargetTrans != null)
                Destroy(_tempTargetTrans.gameObject);
        }

        void Start()
        {
            _headTrans = GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Head);
            _playerInput = GetComponent<PlayerInput>();
        }

        void Update()
        {
            if (CustomButton.AllButtons1[_aimingButtonName].GetButtonDown())
            {
                _isActive = !_isActive;
            }

            // Cleared every frame so a target that leaves view, range or aiming is not kept.
            _currentTargetTrans = null;
            if (_isActive)
            {
                UpdateTarget();
            }

            _playerInput.SetLookAtTarget(_currentTargetTrans);
        }

        void UpdateTarget()
        {
            var mob = FindNearestMob();

            if (mob != null)
            {
                SetCurrentTarget(mob.transform.position, mob.IsHuman());
            }
        }

        void SetCurrentTarget(Vector3 position, bool isHuman)
        {
            // Aim point is raised above the mob's origin by 1.2 for humans and 0.4 otherwise.
            _tempTargetTrans.position = position +
                                        Vector3.up *
                                        (isHuman ? 1.2f : 0.4f);
            _currentTargetTrans = _tempTargetTrans;
        }

        AbstractMob FindNearestMob()
        {
            AbstractMob nearestTarget = null;
            bool foundNearestIsAgressive = false;
            var nearestDistance = float.PositiveInfinity;

            for (int i = 0; i < AbstractMob.AbstractMobs.Count; i++)
            {
                AbstractMob currrentMob = AbstractMob.AbstractMobs[i];

                bool isCurrentMobAgressive = currrentMob.IsAgressive();

                // Once the best so far is aggressive, passive mobs are skipped, but an aggressive
                // mob must still be nearer than the best so far to replace it. The list order
                // therefore matters: passive at 5 then aggressive at 8 returns the passive one,
                // while the reverse order returns the aggressive one.
                if (foundNearestIsAgressive && !isCurrentMobAgressive)
                    continue;

                

                var currentDistance = float.MaxValue;

                if (currrentMob.CanBeDamaged())
                {
                    if (IsTargetNearerAndAvailable(currrentMob.transform.position, nearestDistance,
                        ref currentDistance))
                    {
                        foundNearestIsAgressive = isCurrentMobAgressive;
                        nearestDistance = currentDistance;
                        nearestTarget = currrentMob;
                    }
                }
            }

            return nearestTarget;
        }

        bool IsTargetNearerAndAvailable(Vector3 position, float distanceToNearer, ref float distanceToTarget)
        {
            // Checks run in order: view angle, range, nearer than the best so far, then a raycast
            // to a point one unit above the origin. Any border-layer hit rejects the mob; triggers
            // are ignored.
            var targetHeadPos = position + Vector3.up;

            if (!GALMEZA.InFOV.IsInFOVInAngles(_headTrans.position, _headTrans.forward, targetHeadPos, _inFOVAngle))
                return false;

            var targetDir = targetHeadPos - _headTrans.position;

            // Set before the range checks; the caller reads it only when true is returned.
            distanceToTarget = targetDir.magnitude;

            if (distanceToTarget > _radius)
                return false;

            if (distanceToTarget >= distanceToNearer)
                return false;

            var normTargetDir = targetDir / distanceToTarget;

            Ray ray = new Ray(_headTrans.position, normTargetDir);

            if (Physics.Raycast(ray, out RaycastHit hit, distanceToTarget, _borderLayers, QueryTriggerInteraction.Ignore))
                return false;

            distanceToNearer = distanceToTarget;
            return true;

        }
    }
}
