/*
 * One day cell in the daily-reward calendar. Setup has to run before the cell does anything: it
 * stores the day, icon and count and forwards clicks to the owner's callback with the day number.
 * After that, Update polls the rewards module every frame to show the claimed overlay, the
 * background sprite and the claimable badge.
 */
using ConcreteSharedLogic.src;
using DarkTonic.MasterAudio;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.SharedLogic.src.Core;
using Sirenix.OdinInspector;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace SimpleUI.DailyRewardsUi {
    public class SampleDailyRewardElement : MonoBehaviour
    {
        [SerializeField] private Button _getRewardButton;

        [SerializeField] private GameObject _completeLayer;

        [SerializeField] private Image _icon;

        [SerializeField] private Image _backGround;

        [SerializeField] private Sprite _completedImage;

        [SerializeField] private Sprite _uncompletedImage;

        [SerializeField] private TextMeshProUGUI _count;

        [SerializeField] private GameObject _selectedGameObj;

        [SerializeField] private GameObject _notifGameObject;

        private SharedLogic.ConcreteSharedLogic.src.Modules.DailyRewardsModule _dailyRewardsModule;

        /// <summary>
        /// Keeps Update idle until Setup has supplied the module and the day.
        /// </summary>
        private bool _setuped;

        private int _day;

        public void Setup(int day, Sprite reward, int count, System.Action<int> onClick)
        {
            _dailyRewardsModule = UnitySharedLogic.Instance.SharedLogic.Get<DailyRewardsModule>();
            _icon.sprite = reward;
            _day = day;
            _count.text = IntToStringCacher.GetString( count);
            _getRewardButton.onClick.RemoveAllListeners();
            // Replaces any earlier listener, so calling Setup again on the same cell leaves one
            // handler; the day is read when clicked.
            _getRewardButton.onClick.AddListener(()=>onClick(_day));
            SetSelected(false);
            _setuped = true;
        }

        private void Update()
        {
            if (!_setuped)
            {
                return;
            }

            var gotted = _dailyRewardsModule.IsRewardGetted((byte)_day);
            _completeLayer.gameObject.SetActive(gotted);
            // The count is hidden once the reward has been claimed.
            _count.enabled = !gotted;
            _backGround.sprite = gotted? _completedImage : _uncompletedImage;
            // The claimable badge depends only on the module, not on whether this cell is
            // selected.
            _notifGameObject.gameObject.SetActive(_dailyRewardsModule.CanGetReward((byte) _day));
        }

        public void SetSelected(bool selected)
        {
            _selectedGameObj.SetActive(selected);
        }
    }
}
