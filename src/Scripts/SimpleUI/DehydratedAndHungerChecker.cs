/*
 * Polls PlayerStatsModule every frame and shows thirst and hunger warning icons once either stat
 * is 20 or lower. An icon pulses its alpha when its stat reaches exactly zero. The PingPong flag
 * forces both icons on and pulsing whatever the stats are.
 */
using ConcreteSharedLogic.Modules;
using UnityEngine;
using UnityEngine.UI;

namespace SimpleUI
{
    public class DehydratedAndHungerChecker : MonoBehaviour
    {
        [SerializeField] private Image _dehydrated;
        [SerializeField] private Image _starved;

        private PlayerStatsModule _playerStatsModule;

        /// <summary>
        /// OneParam sets the pulse speed, SecondParam the alpha swing and ThirdParam the base
        /// alpha; with the defaults, alpha cycles between 0.5 and 1.0.
        /// </summary>
        public float OneParam = 0.8f;
        public float SecondParam = 0.5f;
        public float ThirdParam = 0.5f;
        public bool PingPong = false;

        void Start()
        {
            _playerStatsModule = ConcreteSharedLogic.src.UnitySharedLogic.Instance.SharedLogic
                .Get<PlayerStatsModule>();
        }

        private void Update()
        {
            var hunger = _playerStatsModule.GetHunger();
            var thirst = _playerStatsModule.GetThirst();

            _dehydrated.gameObject.SetActive(thirst <= 20 || PingPong);
            _starved.gameObject.SetActive(hunger <= 20 || PingPong);

            if (thirst == 0 || PingPong)
            {
                // Mathf.PingPong(Time.time × 0.8, 0.5) bounces between 0 and 0.5, and adding 0.5
                // shifts the result into the 0.5–1.0 range.
                _dehydrated.color = GetWhiteColorWithAlpha((Mathf.PingPong(Time.time * OneParam, SecondParam) + ThirdParam));
            }
            else
            {
                _dehydrated.color = Color.white;
            }

            if (hunger == 0 || PingPong)
            {
                _starved.color = GetWhiteColorWithAlpha((Mathf.PingPong(Time.time * OneParam, SecondParam) + ThirdParam));
            }
            else
            {
                _starved.color = Color.white;
            }
        }

        /// <summary>
        /// Returns white with only its alpha replaced.
        /// </summary>
        public Color GetWhiteColorWithAlpha(float a)
        {
            var color = Color.white;
            color.a = a;
            return color;
        }
    }
}
