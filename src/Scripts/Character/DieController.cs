/*
 * Switches a character between living and dead by turning its controller, pathfinding agent, RVO
 * controller and input component on or off. On death it also plays a random death animation, turns
 * off the attacker, mover and colliders, and changes the minimap marker. Start sets the living
 * state only if no earlier call already set a state.
 */
using Core.Character.AI;
using UnityEngine;
using UnityEngine.Serialization;
using Core.Audio;
using Pathfinding;
using Pathfinding.RVO;

namespace Core.Character
{
    [RequireComponent(typeof(Animator))]
    public class DieController : MonoBehaviour, IDieController
    {
        [SerializeField] private bool _isPlayer;
        /// <summary>
        /// Upper bound for the random death index; the integer Random.Range excludes it, so 6 gives
        /// 0..5.
        /// </summary>
        [SerializeField] private int _deathCount = 6;

        #region PRIVATE_VARS

        private Animator _anim;
        private CharacterController _charContr;
        private Rigidbody[] _rigidBodyes;
        private IslandObjectSoundController _soundController;
        private AIPath _agent;
        private RVOController _rVOController;

        /// <summary>
        /// Set by SetLivingState, so Start does not bring back a character that died before its
        /// first frame.
        /// </summary>
        private bool _alreadySetteddState = false;

        #endregion

        #region UNITY_EVENTS

        /// <summary>
        /// Called again in SetLivingState because Die can run before Start has cached anything.
        /// </summary>
        private void GetComponents()
        {
            _rVOController = GetComponent<RVOController>();
            _agent = GetComponent<AIPath>();
            _anim = GetComponent<Animator>();
            _charContr = GetComponent<CharacterController>();
            _rigidBodyes = GetComponentsInChildren<Rigidbody>();
            _soundController = GetComponent<IslandObjectSoundController>();
        }

        private void Start()
        {
            GetComponents();
            if (!_alreadySetteddState)
                SetLivingState(true);
        }

        #endregion

        #region METHODS

        public void Die()
        {
            
            // Disabling the sound controller means a second Die call finds it disabled and does
            // not replay the death sound.
            if (_soundController && _soundController.enabled)
            {
                _soundController.enabled = false;
                _soundController.PlaySingle(SoundType.Death);
            }

            SetLivingState(false);
            var miniMapReciever = gameObject.GetComponent<MiniMap.MiniMapReceiver>();
            miniMapReciever._mapUnit._sprite = MiniMap.MiniMapReceiver.GetMiniMapSprite("enemy-death");
            miniMapReciever._mapUnit._isLockRotation = true;
            miniMapReciever.Reset();

        }

        /// <summary>
        /// destroyOfffset is the delay in seconds before the GameObject is destroyed.
        /// </summary>
        public void DieWithDestroy(float destroyOfffset)
        {
            Die();
            gameObject.GetComponent<MiniMap.MiniMapReceiver>().enabled = false;
            Destroy(gameObject, destroyOfffset);
            
        }

        private void SetLivingState(bool state)
        {
            _alreadySetteddState = true;
            GetComponents();

            if (_charContr != null)
                _charContr.enabled = state;

            if (state == false)
            {
                // A random DeathType is set before the trigger fires.
                _anim.SetInteger(AnimatorHashes.DeathType, Random.Range(0, _deathCount));
                _anim.SetTrigger(AnimatorHashes.Death);
                GetComponent<CharacterAttacker>().enabled = false;
                GetComponent<CharacterMover>().enabled = false;
                SetColliders(false);
            }

            // There is no null check here, so the character needs an AIPath component.
            _agent.enabled = state;


            if (_rVOController)
            {
                _rVOController.enabled = state;
            }

            // If HumanoidInput is missing, a HumanoidTutorInput is expected instead.
            var humanoidInput = GetComponent<HumanoidInput>();
            if (humanoidInput != null)
            {
                humanoidInput.enabled = state;
            }
            else
            {
                GetComponent<HumanoidTutorInput>().enabled = state;
            }
        }

        private void SetColliders(bool isEnabled)
        {
            // The include-inactive flag equals isEnabled, so disabling affects only colliders on
            // active children.
            var collChildren = GetComponentsInChildren<Collider>(isEnabled);
            if (collChildren == null) return;

            foreach (var collider in collChildren)
                collider.enabled = isEnabled;
        }

        #endregion
    }
}
