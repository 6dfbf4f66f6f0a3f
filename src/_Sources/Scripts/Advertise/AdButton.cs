/*
 * Links a UI button to rewarded and skippable ads. It can poll ad readiness to enable or disable
 * the button. It forwards clicks to the AdvertiseService singleton using this button's placement
 * ID.
 */
namespace Advertise
{
    using UnityEngine;
    using UnityEngine.Advertisements;
    using UnityEngine.UI;
    
    public class AdButton : MonoBehaviour
    {
        private const float CHECK_STATE_DELAY = 0f;
        private const float CHECK_STATE_REPEAT_RATE = 2f;

        [SerializeField]
        private bool _checkRewardAvailability;
        [SerializeField]
        private Button _button;
        [SerializeField]
        private string _placementID = string.Empty;

        #region UnityMethods

        private void Start()
        {
            if (_checkRewardAvailability)
            {
                // Polls by method name right away, then every 2 seconds, while the component is
                // active.
                InvokeRepeating("CheckState", CHECK_STATE_DELAY, CHECK_STATE_REPEAT_RATE);
            }
        }

        #endregion

        #region CheckStateMethods

        private void CheckState()
        {
            // The button can only be clicked while an ad for this placement is ready.
            _button.interactable = Advertisement.IsReady(_placementID);
        }

        #endregion

        #region PublicMethods

        public void ShowRewarded(int rewardID)
        {
            // The int comes from the button's UnityEvent and must match a RewardType value.
            RewardType type = (RewardType)rewardID;
            SingletonMonoBehaviour<AdvertiseService>.Instance.ShowRewardedVideo(type, _placementID);
        }

        public void ShowSkipableAds()
        {
            SingletonMonoBehaviour<AdvertiseService>.Instance.ShowSkipableAds(_placementID);
        }

        #endregion
    }
}
