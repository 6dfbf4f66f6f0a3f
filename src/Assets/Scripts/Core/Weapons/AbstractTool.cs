/*
 * Base for hand-held tools used by both the player and mobs, wiring each tool into its owner's
 * attack and use events. For the player, Awake takes damage, crit multiplier and range from the
 * weapon equipped in EquipmentModule; for a mob it takes the mob's damage. OnEnable finds the
 * animator, the aim transform and the attacker component on the owner, then subscribes Use and
 * Attack to that attacker's events. For the player, the public OnAttack and OnUse events also
 * forward hits to EquipmentModule. OnDisable removes those listeners and clears cached references,
 * so subclasses that override either method need to call the base.
 */
using Core.Character;
using Core.Character.FirstPersonHands;
using Core.Environments;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using UnityEngine;
using UnityEngine.Events;

namespace Core.Weapons
{
    /// <summary>
    /// Raised by subclasses with the object that a use acted on.
    /// </summary>
    [System.Serializable]
    public class InteractEvent : UnityEvent<GameObject>
    {
    }
    /// <summary>
    /// Raised by subclasses with the hit object and the damage dealt.
    /// </summary>
    [System.Serializable]
    public class AttackEvent : UnityEvent<GameObject, float>
    {
    }
    
    public abstract class AbstractTool : MonoBehaviour
    {
        [SerializeField] protected HumanBodyBones _mainHand;

        // attack that mob prefers
        [SerializeField] protected int _attackID_min;
        
        /// <summary>
        /// Inclusive upper bound. SetNewAttackID adds 1 because the integer Random.Range excludes
        /// its max, so 2 and 4 give 2, 3 or 4.
        /// </summary>
        [SerializeField] protected int _attackID_max;
        
        [SerializeField] protected int _useID;

        [SerializeField] protected float _weight = 1;

        [Header("Pos and rot in hand")] 
        [SerializeField] protected Vector3 _toolPos;
        [SerializeField] protected Vector3 _toolRot;

        protected Animator _anim;
        protected Transform _headTrans;

        protected CharacterMover _charMover;
        protected CharacterAttacker _charAttacker;
        
        protected FPCharacterAttacker _fpCharacterAttacker;
        
        protected UnityEvent _onAttack;
        public AttackEvent OnAttack;
        
        protected UnityEvent _onUse;
        public InteractEvent OnUse;
        
        public bool IsPlayer;

        private EquipmentModule _equipModule;
        
        /// <summary>
        /// A value of -1 marks an override as unset. MeleeWeapon falls back to its own damage and
        /// gain unless these are above zero.
        /// </summary>
        public float OverridedDamage = -1;
        public float OverridedGain = -1;
        public float OverridedRange = -1;
        
        private void Awake()
        {
            // IsPlayer must be set before Awake, for example on the prefab, because it decides
            // which source is read here and which enable path runs.
            if (IsPlayer)
            {
                _equipModule = UnitySharedLogic.Instance.SharedLogic.Get<EquipmentModule>();
                var model = _equipModule.GetWeaponInfo();

                OverridedDamage = model.Damage;
                OverridedGain = model.CritMultiplier;
                OverridedRange = model.Range;
            }
            else
            {
                // Only damage comes from a mob; gain and range stay at -1.
                var mob = GetComponentInParent<IslandMob>();
                
                if (mob != null)
                {
                    OverridedDamage = mob.DamageOfMob;
                }
            }
        }

        public virtual void OnEnable()
        {
            if (IsPlayer)
            {
                PlayerEnable();
            }
            else
            {
                EnemyEnable();
            }
        }

        /// <summary>
        /// Each lookup stops at the first missing piece and leaves the tool unsubscribed;
        /// references found before that point stay cached.
        /// </summary>
        private void PlayerEnable()
        {
            _anim = transform.root.GetComponent<Animator>();
            if (_anim == null)
            {
                return;
            }
            
            // Player tools aim from the camera parent instead of a head bone.
            _headTrans = transform.root.GetComponent<FirstPersonControl>().CameraParent;

            if (_headTrans == null)
            {
                return;
            }
            
            _fpCharacterAttacker = transform.root.GetComponent<FPCharacterAttacker>();
            if (_fpCharacterAttacker == null)
            {
                return;
            }
                
            _onAttack = _fpCharacterAttacker.OnAttack;
            if (_onAttack == null)
            {
                return;
            }

            _onUse = _fpCharacterAttacker.OnUse;
            if (_onUse == null)
            {
                return;
            }

            // These forwarders hang on this tool's own events, so equipment is charged only when a
            // subclass actually invokes OnAttack or OnUse.
            OnAttack.AddListener(CallAttackToSl);
            OnUse.AddListener(CallInteractToSl);
            
            _onUse.AddListener(Use);
            _onAttack.AddListener(Attack);
            // Picks the first attack variant up front; Attack draws a new one after each swing.
            SetNewAttackID();
            SetNewUseID();
        }

        private void EnemyEnable()
        {
            _anim = GetComponentInParent<Animator>();
            if (_anim == null)
            {
                return;
            }

            // Mobs aim from their humanoid head bone.
            _headTrans = _anim.GetBoneTransform(HumanBodyBones.Head);

            if (_headTrans == null)
            {
                return;
            }
            
            _charMover = GetComponentInParent<CharacterMover>();
            if (_charMover == null)
            {
                return;
            }

            _charAttacker = GetComponentInParent<CharacterAttacker>();
            if (_charAttacker == null)
            {
                return;
            }
                
            _onAttack = _charAttacker.OnAttack;
            if (_onAttack == null)
            {
                return;
            }

            _onUse = _charAttacker.OnUse;
            if (_onUse == null)
            {
                return;
            }

            if (IsPlayer)
            {
                OnAttack.AddListener(CallAttackToSl);
                OnUse.AddListener(CallInteractToSl);
            }
            
            _onUse.AddListener(Use);
            _onAttack.AddListener(Attack);
            SetNewAttackID();

            // Only mob tools are moved to the serialized hand offset; player tools are not
            // repositioned here.
            transform.localPosition = _toolPos;
            transform.localEulerAngles = _toolRot;
        }

        private void CallInteractToSl(GameObject target)
        {
            // The durability cost comes from the target's InteractableIslandObject, or is 1 if the
            // target has none.
            _equipModule.ProceedInteract(GetDurabilityCost(target));
        }

        private int GetDurabilityCost(GameObject obj)
        {
            var interactable = obj.GetComponent<InteractableIslandObject>();
            
            // Relies on Unity's bool conversion for components, so a missing component yields the
            // default cost of 1.
            return interactable ? interactable.GetDurabilityCost() : 1;
        }

        private void CallAttackToSl(GameObject target, float damage)
        {
            // Target and damage are ignored, so each reported hit counts as one attack on the
            // equipped weapon.
            _equipModule.ProccedAttack();
        }

        private void SetNewAttackID()
        {
            if (IsPlayer)
            {
                _fpCharacterAttacker.SetAttackID(Random.Range(_attackID_min, _attackID_max + 1));
            }
            else
            {
                _charAttacker.SetAttackID(Random.Range(_attackID_min, _attackID_max + 1));
            }
        }

        private void SetNewUseID()
        {
            if (IsPlayer)
            {
                _fpCharacterAttacker.SetUseID(_useID);
            }
        }

        public virtual void OnDisable()
        {
            if (IsPlayer)
            {
                // Resets the player's attack ID to -1 while this tool is inactive.
                _fpCharacterAttacker.SetAttackID(-1);
            }
            
            if (_onAttack != null)
            {
                _onUse.RemoveListener(Use);
                _onAttack.RemoveListener(Attack);

                if (IsPlayer)
                {
                    OnAttack.RemoveListener(CallAttackToSl);
                    OnUse.RemoveListener(CallInteractToSl);
                }
            }
            
            // Clearing the cache makes the next OnEnable rebuild these references from the current
            // owner.
            _charMover = null;
            _charAttacker = null;
            _onAttack = null;
            _anim = null;
            _headTrans = null;
        }

        /// <summary>
        /// Empty by default; overrides run whenever the owner's use event fires.
        /// </summary>
        public virtual void Use()
        {
            
        }
        
        /// <summary>
        /// Rerolls the attack ID after every attack so consecutive swings can play different
        /// variants. Overrides that skip base, such as MeleeWeapon's and RangedWeapon's, keep the
        /// current ID.
        /// </summary>
        public virtual void Attack()
        {
            SetNewAttackID();
        }

        /// <summary>
        /// WeaponChanger reads this to pick the hand bone and the animator change parameter.
        /// </summary>
        public HumanBodyBones GetMainHand()
        {
            return _mainHand;
        }
    }
}
