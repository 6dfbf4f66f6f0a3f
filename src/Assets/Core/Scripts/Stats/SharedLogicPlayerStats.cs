/*
 * Bridges the player's GameObject to the shared-logic PlayerStatsModule. Damage, hunger, thirst
 * and health queries are forwarded to the module. Module events for level-up, starvation and
 * dehydration become UnityEvents or Anal.AnalManager calls. OnEnable fetches the modules,
 * subscribes the handlers and publishes this instance in the static PlayerStats, and OnDisable
 * undoes both. When the module reports a lethal hit, the Die coroutine marks the player dead once,
 * plays the death animation, records the death position and saves, then fades into the dead popup
 * near the end of the clip.
 */
using System.Collections;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using Core.Audio;
using Core.Character.InputSpace;
using Core.Environments;
using UnityEngine;
using UnityEngine.Events;

namespace Core.Stats
{
    public class SharedLogicPlayerStats : MonoBehaviour, IStatsable
    {
        public UnityEvent OnDie;
        public UnityEvent OnStarved;
        public UnityEvent OnDehydrated;

        [SerializeField]
        private float _characterMoverCoef = 1f;

        private float MagicKoeffForSpeed = 20;

        private PlayerStatsModule _statsModule;
        private ExperienceModule _expModule;
        private Animator _animator;
        private SharedLogic.ConcreteSharedLogic.src.Modules.EquipmentModule _equipmodule;

        /// <summary>
        /// Set only by Die. It gates ProceedDamage and repeated Die runs, and DamageReceiver reads
        /// it through IsDied to skip damage.
        /// </summary>
        private bool _isDied;

        /// <summary>
        /// Static handle to the enabled instance, set in OnEnable and cleared in OnDisable; if
        /// several instances are enabled, the last one enabled wins.
        /// </summary>
        public static SharedLogicPlayerStats PlayerStats = null;

        private void Start()
        {
            _equipmodule = UnitySharedLogic.Instance.SharedLogic.Get<SharedLogic.ConcreteSharedLogic.src.Modules.EquipmentModule>();
            // Die triggers AnimatorHashes.Death on this Animator and then polls its layer 0 state.
            _animator = this.GetComponent<Animator>();
        }


        private void OnEnable()
        {
	        // The modules are fetched before subscribing, so the handlers and ProceedDamage find
	        // them set. This expects UnitySharedLogic.Instance.SharedLogic to exist whenever the
	        // component is enabled.
	        _statsModule = UnitySharedLogic.Instance.SharedLogic.Get<PlayerStatsModule>();
	        _expModule = UnitySharedLogic.Instance.SharedLogic.Get<ExperienceModule>();
	        UnitySharedLogic.Instance.SharedLogic.EventManager.SubscribeTo<LevelUpEvent>(LevelUpHandler);
	        UnitySharedLogic.Instance.SharedLogic.EventManager.SubscribeTo<PlayerStatsStarvedEvent>(Starved);
	        UnitySharedLogic.Instance.SharedLogic.EventManager.SubscribeTo<PlayerStatsDehydratedEvent>(Dehydrated);
            PlayerStats = this;
        }

        private void LevelUpHandler(LevelUpEvent eventData)
        {
            OnLvlUp();
        }

        private void OnLvlUp()
        {
            // Sends the current level and money amount to Anal.AnalManager on each level-up event.
            Anal.AnalManager.PushLvlUp(UnitySharedLogic.Instance.SharedLogic.Get<ExperienceModule>().GetLvl(),
                UnitySharedLogic.Instance.SharedLogic.Get<SharedLogic.ConcreteSharedLogic.src.Modules.MoneyModule>().GetMoneyAmount());
        }

        private void OnDisable()
        {
            // Returns early when the shared logic object is null, which leaves the handlers
            // subscribed and PlayerStats still pointing at this instance.
            if (UnitySharedLogic.Instance.SharedLogic == null)
            {
                return;
            }
            UnitySharedLogic.Instance.SharedLogic.EventManager.UnSubscribeTo<LevelUpEvent>(LevelUpHandler);
	        UnitySharedLogic.Instance.SharedLogic.EventManager.UnSubscribeTo<PlayerStatsStarvedEvent>(Starved);
	        UnitySharedLogic.Instance.SharedLogic.EventManager.UnSubscribeTo<PlayerStatsDehydratedEvent>(Dehydrated);
            PlayerStats = null;
        }

        #region IStatsable

        public void ProceedDamage(float value, GameObject sender)
        {
            // A dead player ignores further damage, including the attack sound.
            if (!_isDied)
            {
                // A null sender is allowed: no sound is played, and the death is not attributed to
                // an enemy.
                IslandObjectSoundController soundController = sender != null ? sender.GetComponent<IslandObjectSoundController>() : null;
                if (soundController != null && soundController.enabled)
                {
                    soundController.PlaySingle(SoundType.Attack);
                }

                // The module applies the damage and returns true when the hit is lethal; only then
                // does the death sequence start.
                if (_statsModule.ProceedDamage(value))
                {
                    HeroDie();
                    // Only deaths caused by objects tagged Enemy go to
                    // Anal.AnalManager.PlayerDied. The mob's ID is sent, or "Undefined" when the
                    // sender has no IslandMob.
                    if (sender != null && sender.CompareTag("Enemy"))
                    {
                        var mob = sender.GetComponent<IslandMob>();
                        var enemyType = mob == null ? "Undefined" : mob.GetMobID(); 
                        Anal.AnalManager.PlayerDied(UnitySharedLogic.Instance.SharedLogic.Get<ExperienceModule>().GetLvl(), enemyType,
                            SceneNames.CurrentScene);
                    }
                }
            }
        }

        public void AddHunger(float value)
        {
	        _statsModule.AddHunger(value);
        }

        public void AddThirst(float value)
        {
	        _statsModule.AddThirst(value);
        }

        public void ResetStats()
        {
            _statsModule.Reset();
        }

        public float GetHealth()
        {
            return _statsModule.GetHealth();
        }

        public float GetHunger()
        {
            return _statsModule.GetHunger();
        }

        public float GetThirst()
        {
            return _statsModule.GetThirst();
        }

        public bool IsDied()
        {
            return _isDied;
        }

        public void HeroDie()
        {
            // Runs as a coroutine, so the GameObject must be active. The _isDied check inside Die
            // makes repeated calls return at once.
            StartCoroutine(Die());
        }

        #endregion

        private IEnumerator Die()
        {
            if (_isDied)
            {
                yield break;
            }

            // Set before any yield, so damage that arrives while the death animation plays is
            // ignored.
            _isDied = true;

            _animator.SetTrigger(AnimatorHashes.Death);

            OnDie.Invoke();

            // The GetComponent results here and for StatsTicker are used directly, so the player
            // object must carry both PlayerAutoHarvester and StatsTicker.
            GetComponent<PlayerAutoHarvester>().enabled = false;

            UnitySharedLogic.Instance.SharedLogic.Get<SharedLogic.ConcreteSharedLogic.src.Modules.IslandObjectsModule>().RegisterDeath(
                SharedLogic.ConcreteSharedLogic.src.Modules.SharedVector3.FromVector(transform.position));

            SimpleUI.YesNoDialog.YesNoDialog.DestroyCurrent();

            // The save runs right after the death is registered and before any waiting for the
            // animation.
            UnitySharedLogic.Instance.Save();

            // Waits frame by frame until the Death trigger has moved layer 0 into the Death state,
            // so the length read below belongs to the death clip.
            while (!_animator.GetCurrentAnimatorStateInfo(0).IsName("Death"))
            {
                yield return new WaitForEndOfFrame();
            }

            // Waits until 2 seconds before the clip ends, so the 2-second fade overlaps the clip's
            // end. For example, a 3.5 s clip gives a 1.5 s wait.
            yield return new WaitForSeconds(_animator.GetCurrentAnimatorStateInfo(0).length - 2f);

            // DeadPopUp is shown from the callback passed to the fade, not directly here.
            SimpleUI.SimpleUI.Instance.GetOrCreate<SimpleUI.FadeView>().Show(2.0f, () =>
            {
                SimpleUI.SimpleUI.Instance.GetOrCreate<DeadPopUp>().Show();
            }, SimpleUI.FadeView.FadeType.FadeIn);

            // Reached immediately after the fade's Show call, because nothing here yields on the
            // fade.
            GetComponent<StatsTicker>().enabled = false;
        }
        /// <summary>
        /// Relays the module's dehydration event to OnDehydrated listeners.
        /// </summary>
        private void Dehydrated(PlayerStatsDehydratedEvent eventData)
        {
            OnDehydrated.Invoke();
        }

        /// <summary>
        /// Relays the module's starvation event to OnStarved listeners.
        /// </summary>
        private void Starved(PlayerStatsStarvedEvent eventData)
        {
            OnStarved.Invoke();
        }

        private void Update()
        {
        }
    }
}
