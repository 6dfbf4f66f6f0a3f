/*
 * Calendar-style daily-reward screen for the current month. Each OnEnable rebinds the claim button
 * and calls FullRefresh, which clears the selection and details panel, destroys the old day cells
 * and builds one cell per day of the month from the matching DailyRewardConfig. Clicking a cell
 * selects it through CurrentSelected and fills the details panel. Update then decides every frame
 * whether the selected day shows a claim button, a claimed status or a countdown.
 */
using System.Collections.Generic;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using DarkTonic.MasterAudio;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.SharedLogic.src.Core;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using LinqF = JM.LinqFaster.LinqFaster;
using System.Linq;
using System;
using UI;

namespace SimpleUI.DailyRewardsUi {
    public class DailyRewardsView : MonoBehaviour
    {
        [SerializeField] private Transform _contentParent;

        private SharedLogic.ConcreteSharedLogic.src.Items.DailyRewardConfig _currentDay;

        private SharedLogic.ConcreteSharedLogic.src.Modules.DailyRewardsModule _dailyRewardsModule;

        [SerializeField] private Image _dayREsultImage;

        [SerializeField] private TextMeshProUGUI _dayRewardDescription;

        [SerializeField] private TextMeshProUGUI _resultCount;

        [SerializeField] private TextMeshProUGUI _resultDesc;

        [SerializeField] private TextMeshProUGUI _resultName;

        [SerializeField] private TextMeshProUGUI _resultStatusText;

        [SerializeField] private SampleDailyRewardElement _sampleElement;

        [SerializeField] private TextMeshProUGUI _textOfMonth;

        [SerializeField] private Button _claimRewardButton;

        [SerializeField] private GameObject _resultStatusGameObject;

        private readonly Dictionary<int, SampleDailyRewardElement> _elements
            = new Dictionary<int, SampleDailyRewardElement>();

        /// <summary>
        /// Day number of the selection, with 0 meaning none. Setting it looks up that day's config
        /// (0 clears it) and marks only the cell with the matching day as selected.
        /// </summary>
        private int CurrentSelected
        {
            get => _currentDay?.Day ?? 0;
            set
            {
                _currentDay = value == 0 ? null : LinqF.FirstF(Definitions.GetAll<SharedLogic.ConcreteSharedLogic.src.Items.DailyRewardConfig>(), c=>c.Day == value);
                foreach (var e in _elements)
                {
                    e.Value.SetSelected(value == e.Key);
                }
            }
        }

        private void OnEnable()
        {
            _dailyRewardsModule = UnitySharedLogic.Instance.SharedLogic.Get<DailyRewardsModule>();
            // OnEnable runs every time the view is shown, so old listeners are removed first;
            // otherwise each showing would add another claim handler.
            _claimRewardButton.onClick.RemoveAllListeners();
            _claimRewardButton.onClick.AddListener(() =>
            {
                if (_currentDay != null)
                {
                    _dailyRewardsModule.GetReward((byte) _currentDay.Day);
                }
            });
            FullRefresh();
        }

        public void FullRefresh()
        {
            // Clears the selection before the cells are destroyed and hides the details panel
            // until a day is clicked.
            CurrentSelected = 0;
            DTMonoHelper.DestroyAllChildren(_contentParent);
            _elements.Clear();
            _dayREsultImage.enabled = false;
            _dayRewardDescription.enabled = false;
            _resultCount.enabled = false;
            _resultName.enabled = false;
            _resultDesc.enabled = false;
            _resultStatusText.enabled = false;
            _claimRewardButton.gameObject.SetActive(false);
            _resultStatusGameObject.gameObject.SetActive(false);
            var date = SharedTime.GetDateTime();
            _textOfMonth.text = string.Format(GameLocalization.Localize("daily_month_reward"), GameLocalization.Localize("daily_month_" + date.Month));
            // One cell per calendar day starting at day 1, for example 31 cells in January and 28
            // or 29 in February; each day needs a matching config.
            for (int i = 1; i <= DateTime.DaysInMonth(date.Year, date.Month); i++)
            {
                var elem = Instantiate(_sampleElement, _contentParent, false);
                elem.gameObject.SetActive(true);
                // Copy of the loop variable, so the lambda below captures this iteration's day.
                int i1 = i;
                Debug.Log(i1);
                // Only the first entry of the day's reward dictionary is shown on the cell.
                var dictionary = LinqF.FirstF(Definitions.GetAll<SharedLogic.ConcreteSharedLogic.src.Items.DailyRewardConfig>(), c=>c.Day == i1).Reward;
                elem.Setup(i, Definitions.Get<ConcreteSharedLogic.src.Items.GameItem>(dictionary.Keys.First()).LoadIcon(), dictionary.Values.First(), OnClickedElem);
                _elements.Add(i, elem);
            }
        }

        private void OnClickedElem(int obj)
        {
            CurrentSelected = obj;
            if (_currentDay != null)
            {
                var dRdItem = Definitions.Get<ConcreteSharedLogic.src.Items.GameItem>(_currentDay.Reward.Keys.First());
                int count = _currentDay.Reward.Values.First();
                _dayREsultImage.enabled = true;
                _dayREsultImage.sprite = dRdItem.LoadIcon();
                _dayRewardDescription.enabled = true;
                _dayRewardDescription.text = string.Format(GameLocalization.Localize("daily_day_reward"), obj);
                _resultCount.enabled = true;
                _resultCount.text = IntToStringCacher.GetString(count);
                _resultName.enabled = true;
                _resultName.text = GameLocalization.Localize(dRdItem.GetNameKey());
                _resultDesc.enabled = true;
                _resultDesc.text = GameLocalization.Localize(dRdItem.GetDescriptionKey());
                // The status text is enabled here, but Update fills in its content.
                _resultStatusText.enabled = true;
            }
        }

        private void Update()
        {
            if (_currentDay != null)
            {
                if (_dailyRewardsModule.IsRewardGetted((byte) _currentDay.Day))
                {
                    _claimRewardButton.gameObject.SetActive(false);
                    _resultStatusGameObject.SetActive(true);
                    _resultStatusText.text = GameLocalization.Localize("daily_reward_claimed");
                }
                else
                {
                    // The module's value is treated as milliseconds: a TimeSpan tick is 100 ns, so
                    // multiplying by 10,000 converts ms to ticks, e.g. 90,000 becomes 90 s.
                    var timePas = new TimeSpan((long) _dailyRewardsModule.TimeToGetReward((byte) _currentDay.Day) * 10000);
                    // The claim button appears only when the wait is zero and the module also
                    // allows claiming.
                    if (Math.Abs(timePas.TotalSeconds) < Mathf.Epsilon && _dailyRewardsModule.CanGetReward((byte) _currentDay.Day))
                    {
                        _claimRewardButton.gameObject.SetActive(true);
                        _resultStatusGameObject.SetActive(false);
                    }
                    else
                    {
                        _claimRewardButton.gameObject.SetActive(false);
                        _resultStatusGameObject.SetActive(true);
                        // Under one day the text gets hours, zero-padded minutes and seconds, e.g.
                        // 1 h 5 min 7 s gives "1", "05", "7"; otherwise it gets whole days,
                        // truncated.
                        if (timePas.TotalDays < 1)
                        {
                            _resultStatusText.text = string.Format(GameLocalization.Localize("daily_reward_time"), $"{timePas.Hours}", $"{timePas.Minutes:00}", $"{timePas.Seconds}");
                        }
                        else
                        {
                            _resultStatusText.text = string.Format(GameLocalization.Localize("daily_reward_nextday"), (int)timePas.TotalDays);
                        }
                    }
                }
            }
        }
    }
}
