/*
 * Shows a quest card with a localized quest name and title and a row of reward slots. The card
 * fades a CanvasGroup in and slides from MovementStartPos to its local origin. After DelayTime it
 * fades out and slides back, and its completion clears IsShowing and deactivates the object. The
 * close button or Cancel cut this cycle short. Both read _data, so Show must have run at least
 * once first.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using static ConcreteSharedLogic.Modules.QuestModule;
using UI;
using UI.PlayerControls;
using UnityEngine.UI;
using TMPro;
using ConcreteSharedLogic.src.Items;

namespace SimpleUI
{
    public class QuestNotification : MonoBehaviour
    {
        /// <summary>
        /// Show stores this value, and OnPointerClick and Cancel read its MovementStartPos to know
        /// where to return.
        /// </summary>
        private NotificationViewData _data;
        [SerializeField] private Button _btnClose;
        private CanvasGroup _canvasGroup;
        [SerializeField] private TextMeshProUGUI _questName;
        [SerializeField] private TextMeshProUGUI _title;
        /// <summary>
        /// These are the fixed reward slots. _andAnotherSlot shows a "+N" count for rewards that do
        /// not fit.
        /// </summary>
        [SerializeField] private QuestRewardItem[] _items;
        [SerializeField] private QuestRewardItem _andAnotherSlot;


        [SerializeField]private Transform _transformToMove;


        public bool IsShowing { get; private set; }
        private void Awake()
        {
            _btnClose.onClick.AddListener(OnPointerClick);
            // A CanvasGroup is required on this object, because SetDefaultSettings sets its alpha
            // right away.
            _canvasGroup = this.GetComponent<CanvasGroup>();
            SetDefaultSettings();
        }

        /// <summary>
        /// Deactivates the card and hides every slot, so stale rewards from an earlier quest are
        /// never shown. Show reactivates the card afterwards.
        /// </summary>
        private void SetDefaultSettings()
        {
            if (_transformToMove == null)
            {
                _transformToMove = transform;
            }

            gameObject.SetActive(false);
            for (int i = 0; i < _items.Length; i++)
            {
                _items[i].gameObject.SetActive(false);
            }
            _andAnotherSlot.gameObject.SetActive(false);
            _canvasGroup.alpha = 0;
        }

        public void Show(NotificationViewData data, Quest quest, string titleLocalizationKey)
        {
            _data = data;
            DOTween.Kill(gameObject);
            SetDefaultSettings();
            UpdateTexts( quest, titleLocalizationKey);
            SetQuestReward(quest);
            IsShowing = true;
            gameObject.SetActive(true);
            _transformToMove.localPosition = data.MovementStartPos;
            // Each property gets two tweens. One animates in over ShowTime, and the other animates
            // out after DelayTime over HideTime. The slide-back's completion ends the showing
            // state.
            _canvasGroup.DOFade(1, data.ShowTime);
            _canvasGroup.DOFade(0, data.HideTime).SetDelay(data.DelayTime);
            _transformToMove.DOLocalMove(Vector3.zero, _data.ShowTime);
            _transformToMove.DOLocalMove(data.MovementStartPos, data.HideTime).SetDelay(data.DelayTime).OnComplete(() =>
            {
                IsShowing = false;
                gameObject.SetActive(false);
            });
        }

        private void UpdateTexts(Quest quest, string titleLocalizationKey)
        {
            _questName.text = GameLocalization.Localize(quest.QuestKeyName);
            _title.text = GameLocalization.Localize(titleLocalizationKey);
        }

        /// <summary>
        /// Collects the rewards under string keys in the order exp, money, then item ids. If an
        /// item id equals "exp" or "money" and that amount is non-zero, Dictionary.Add throws
        /// ArgumentException.
        /// </summary>
        private void SetQuestReward(Quest quest)
        {
            Dictionary<string, int> questRewards = new Dictionary<string, int>();
            // Rewards with a zero amount are left out, so they take no slot.
            if (quest.QuestRewardExp != 0)
            {
                questRewards.Add("exp", quest.QuestRewardExp);

            }
            if (quest.QuestRewardMoney != 0)
            {
                questRewards.Add("money", quest.QuestRewardMoney);

            }
            foreach (KeyValuePair<string,int> keyValue in quest.QuestRewardItem)
            {
                questRewards.Add(keyValue.Key,keyValue.Value);
            }

            int maxItemNumber = _items.Length;
            int index = 0;
            foreach (KeyValuePair<string, int> keyValue in questRewards)
            {
                // When there are more rewards than slots, the last filled slot is hidden and "+N"
                // is shown, where N = total − (slots − 1). With 4 slots and 6 rewards, slots 0–3
                // are filled, then slot 3 is hidden and "+3" is shown. With exactly 4 rewards, the
                // loop ends before index 4, so no overflow slot appears.
                if(index >= maxItemNumber)
                {
                    int totalCount = questRewards.Count;
                    if(totalCount > index)
                    {
                        int maxCount = totalCount - (maxItemNumber-1);
                        _items[index-1].gameObject.SetActive(false);
                        _andAnotherSlot.gameObject.SetActive(true);
                        _andAnotherSlot.SetQuestReward(null,$"+{maxCount}");
                    }
                    break;
                }

                // Exp and money use fixed icon names. Any other key is looked up as an item
                // definition id.
                if (keyValue.Key == "exp")
                {
                    _items[index].SetQuestReward(GameItem.LoadIcon("exp_icon"), keyValue.Value);

                }
                else if (keyValue.Key == "money")
                {
                    _items[index].SetQuestReward(GameItem.LoadIcon("coins_icon"), keyValue.Value);

                }
                else
                {
                    _items[index].SetQuestReward(Definitions.Get<GameItem>(keyValue.Key).LoadIcon(), keyValue.Value);

                }
                _items[index].gameObject.SetActive(true);
                index++;
            }
        }

        /// <summary>
        /// Stops the tweens on the group and the transform, then fades and slides back over 0.27 s
        /// before deactivating.
        /// </summary>
        public void OnPointerClick()
        {
            DOTween.Kill(gameObject);
            _canvasGroup.DOKill();
            _transformToMove.DOKill();
            _canvasGroup.DOFade(0, 0.27f);
            _transformToMove.DOLocalMove(_data.MovementStartPos, 0.27f).OnComplete(() =>
            {
                IsShowing = false;
                gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Snaps the card back to the start position and hides it at once, without animation.
        /// </summary>
        public void Cancel()
        {
            if (IsShowing)
            {
                DOTween.Kill(gameObject);
                _canvasGroup.DOKill();
                _transformToMove.DOKill();
                _transformToMove.localPosition = _data.MovementStartPos;
                IsShowing = false;
                gameObject.SetActive(false);
            }
        }
    }
}
