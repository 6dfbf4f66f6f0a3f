/*
 * Drains the player's hunger and thirst on fixed timers and periodically applies starvation or
 * dehydration damage, but only after the tutorial is completed. Start caches the shared-logic
 * modules and arms three countdowns from their serialized steps. Update subtracts frame time from
 * all three and, when one reaches zero, applies its effect through PlayerStatsModule and re-arms
 * it. Update relies on the modules Start looked up.
 */
using System.Collections;
using Anal;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Core.Stats
{
    [RequireComponent(typeof(SharedLogicPlayerStats))]
    public class StatsTicker : MonoBehaviour
    {
        /// <summary>
        /// Seconds between hunger decrements: with 15 and a value step of 1, hunger drops by 1
        /// every 15 seconds of post-tutorial play.
        /// </summary>
        [SerializeField] private float _hungerTimeStep = 15;

        [SerializeField] private float _hungerValueStep = 1;
        
        [SerializeField] private float _thirstTimeStep = 15;

        [SerializeField] private float _thirstValueStep = 1;

        [SerializeField] private float _damageOnDegyDrated = 1;
        
        [SerializeField] private float _damageOnStarved = 1;

        [SerializeField] private float _damageTimeStep = 10;

        private SharedLogicPlayerStats _playerStats;
        private PlayerStatsModule _playerStatsModule;
        
        private IEnumerator _hungerTicker;
        private IEnumerator _thirstTicker;

        public float _hungerTimer;
        public float _thirstTime;
        public float _damageTime;
        
        private TutorialModule _tutorialModule;

        private void Start()
        {
            _tutorialModule = UnitySharedLogic.Instance.SharedLogic.Get<TutorialModule>();
            _playerStats = GetComponent<SharedLogicPlayerStats>();
            _playerStatsModule = UnitySharedLogic.Instance.SharedLogic.Get<PlayerStatsModule>();
            
            _hungerTimer = _hungerTimeStep;
            _thirstTime = _thirstTimeStep;
            _damageTime = _damageTimeStep;
        }
        
        private void Update()
        {
            // While the tutorial runs, the countdowns are frozen rather than reset, so they resume
            // from where they stood.
            if (!_tutorialModule.IsTutorialCompleted())
            {
                return;
            }
                
            _hungerTimer -= Time.deltaTime;
            _thirstTime -= Time.deltaTime;
            _damageTime -= Time.deltaTime;
            
            if (_hungerTimer <= 0)
            {
                _playerStatsModule.AddHunger(-_hungerValueStep);
                // Re-arming to the full step discards any negative overshoot, so one long frame
                // triggers a single decrement.
                _hungerTimer = _hungerTimeStep;
            }
            
            if (_thirstTime <= 0)
            {
                _playerStatsModule.AddThirst(-_thirstValueStep);
                _thirstTime = _thirstTimeStep;
            }
            
            if (_damageTime <= 0)
            {
                var damage = false;

                // Both penalties can apply in the same tick, and damage ORs the two results, so
                // either call returning true counts as a death.
                if (_playerStatsModule.IsDehydrated())
                {
                    damage |= _playerStatsModule.ProceedCrystalDamage(_damageOnDegyDrated);
                }
                if (_playerStatsModule.IsStarved())
                {
                    damage |= _playerStatsModule.ProceedCrystalDamage(_damageOnStarved);
                }

                if (damage)
                {
                    // The death is reported to analytics with the current level and a fixed cause
                    // label.
                    _playerStats.HeroDie();
                    AnalManager.PlayerDied(
                        UnitySharedLogic.Instance.SharedLogic.Get<ExperienceModule>().GetLvl(), 
                        "hunger/thirst", 
                        SceneNames.CurrentScene
                        );
                }
                
                // The timer is re-armed whether or not any penalty applied, so the checks run
                // every _damageTimeStep seconds.
                _damageTime = _damageTimeStep;
            }
        }
    }
}
