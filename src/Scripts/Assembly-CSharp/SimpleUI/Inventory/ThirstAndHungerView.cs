/*
 * Shows thirst and hunger values and flashes a label when its value changes. Start caches the
 * starting values and the label colour. Each frame, Update compares the current values with those
 * from the previous frame. A rise turns the label green and a fall turns it red. The label then
 * scales up and back down before its colour is restored.
 */
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace SimpleUI.Inventory
{
    public class ThirstAndHungerView : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _thirst;
        [SerializeField] private TextMeshProUGUI _hunger;

        private PlayerStatsModule _playerStats;

        private Color _cachedTextColor;
        private float _cachedThirst;
        private float _cachedHunger;

        public Vector3 ScaleValue = new Vector3(1.3f, 1.3f, 1.3f);
        public float TimeToScale = 0.3f;
        public float TimeToReturnScale = 0.3f;

        void Start()
        {
            _playerStats = UnitySharedLogic.Instance.SharedLogic.Get<PlayerStatsModule>();

            _cachedThirst = _playerStats.GetThirst();
            _cachedHunger = _playerStats.GetHunger();

            _cachedTextColor = _thirst.color;
        }

        /// <summary>
        /// The comparer is the sign from CompareTo. For example, thirst dropping from 40 to 38
        /// gives -1, so the label turns red.
        /// </summary>
        private void FlashChange(int comparer, TextMeshProUGUI text)
        {
            var targetColor = comparer > 0 ? RaftColors.Green : RaftColors.Red;

            text.color = targetColor;
            // Restarting the transform's tweens before starting new ones keeps the pulse from
            // running on top of an unfinished one.
            text.transform.DORestart();
            text.transform.DOScale(ScaleValue, TimeToScale).OnComplete(() =>
            {
                // Both labels are restored to the colour taken from _thirst in Start.
                text.transform.DOScale(Vector3.one, TimeToReturnScale).OnComplete(() => { text.color = _cachedTextColor; });
            });
        }

        void Update()
        {
            var curThirst = _playerStats.GetThirst();
            var curHunger = _playerStats.GetHunger();
         
            var thirstComparer = curThirst.CompareTo(_cachedThirst);
            if (thirstComparer != 0)
                FlashChange(thirstComparer, _thirst);
            
            var hungerComparer = curHunger.CompareTo(_cachedHunger);
            if (hungerComparer != 0)
                FlashChange(hungerComparer, _hunger);
            
            // The cache is updated after the comparison, so each change flashes only once.
            _cachedHunger = curHunger;
            _cachedThirst = curThirst;
            
            _thirst.text = IntToStringCacher.GetString(curThirst);
            _hunger.text = IntToStringCacher.GetString(curHunger);
        }
    }
}
