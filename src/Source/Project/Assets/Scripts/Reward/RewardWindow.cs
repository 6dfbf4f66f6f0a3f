/*
 * Builds and opens the reward popup. It clears the previous item cells, fills the header texts and
 * creates one RewardItemVsCount per reward entry from a template. Scroll indicators are shown only
 * for more than five entries, and the OK button is rebound to run the caller's callback and then
 * hide the window.
 */
using System;
using System.Collections.Generic;
using ConcreteSharedLogic.src.Items;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SimpleUI.Reward
{
    public class RewardWindow : MonoBehaviour
    {
        [SerializeField] private Button _okButton;
        [SerializeField] private Image _headImage;
        [SerializeField] private TextMeshProUGUI _titleText;
        [SerializeField] private TextMeshProUGUI _descriptionText;
        [SerializeField] private RewardItemVsCount _sampleElement;
        [SerializeField] private Transform _itemsParent;
        [SerializeField] private Image[] _scrollImages;
        [SerializeField] private ContentSizeFitter _contentSizeFitter;

        public void ShowReward(string title, string rewardDescription, Sprite headImage, Dictionary<string, int> rewardItems, Action okCallback)
        {
            _itemsParent.DestroyAllChildren();

            _headImage.sprite = headImage;
            _titleText.text = title;
            _descriptionText.text = rewardDescription;

            foreach (var rewardItem in rewardItems)
            {
                // Each copy is activated explicitly so that an inactive template still yields
                // visible cells.
                var element = Instantiate(_sampleElement, _itemsParent, false);
                element.gameObject.SetActive(true);
                element.Setup(Definitions.Get<GameItem>(rewardItem.Key), rewardItem.Value);
            }

            foreach (var sImage in _scrollImages)
            {
                sImage.enabled = rewardItems.Count > 5;
            }

            // Clearing first stops callbacks from earlier rewards from firing again. A null
            // okCallback throws only when the button is clicked.
            _okButton.onClick.RemoveAllListeners();
            _okButton.onClick.AddListener(() => okCallback());
            _okButton.onClick.AddListener(() => SingletonMonoBehaviour<SimpleUI>.Instance.Hide<RewardWindow>());

            SingletonMonoBehaviour<SimpleUI>.Instance.Show<RewardWindow>();
            // Toggling the fitter after the window becomes active makes it recompute the content
            // size for the new cells.
            _contentSizeFitter.enabled = false;
            _contentSizeFitter.enabled = true;
        }
    }
}
