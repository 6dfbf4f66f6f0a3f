/*
 * Displays one day's daily-bonus entry: its received markers, coin cost and localized title. Each
 * setter returns this, so a caller can chain the calls, as DailyBonusUIController does.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.DailyBonus
{
    public class DailyBonusContentView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _recievedBG;
        [SerializeField]
        private GameObject _recievedConfirmImage;
        [SerializeField]
        private Text _costLabel;
        [SerializeField]
        private Text _titleLabel;

        public DailyBonusContentView SetState(bool isActive)
        {
            _recievedBG.SetActive(isActive);

            // The confirm image may be left unassigned, and then only the background changes
            // state.
            if (_recievedConfirmImage != null)
            {
                _recievedConfirmImage.SetActive(isActive);
            }

            return this;
        }

        public DailyBonusContentView SetCost(int cost)
        {
            _costLabel.text = cost.ToString();

            return this;
        }

        public DailyBonusContentView SetTitle(string localizationKey)
        {
            // Title text is looked up within the DailyBonus localization category.
            var localizedTitle = Localization.GetValueWithinCategory("DailyBonus", localizationKey);

            _titleLabel.text = localizedTitle;

            return this;
        }
    }

}
