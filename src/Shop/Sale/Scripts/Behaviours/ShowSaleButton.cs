/*
 * Waits until the in-app controller is initialized, either at once in Start or through a handler
 * that runs only once, and then hands over to the subclass. CheckTime refreshes both labels from
 * _discountData. When there is no sale data or the sale is no longer available, it hides the
 * button instead.
 */
using Core;
using GALMEZA.Shop;
using GALMEZA.StoreSale.Shop;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.StoreSale.Behaviours
{
    /// <summary>
    /// A button that shows the running sale: its percent off and the time left; it hides when the sale ends.
    /// </summary>
    public abstract class ShowSaleButton : MonoBehaviour
    {
        /// <summary>
        /// With a 50 percent discount, the label reads -50%.
        /// </summary>
        private const string DISCOUNT_FORMAT = "-{0}%";

        [SerializeField]
        private Text _discountLabel;

        [SerializeField]
        private Text _timerLabel;

        protected DiscountData _discountData;
        protected ShopManager _shopController;

        protected virtual void Start()
        {
            if (InAppController.Instance.IsInitialized)
            {
                OnInAppControllerInitialized();
                return;
            }
            InAppController.Instance.OnInitialized += OnInitializedHandler;
        }

        private void OnInitializedHandler()
        {
            InAppController.Instance.OnInitialized -= OnInitializedHandler;
            OnInAppControllerInitialized();
        }

        protected abstract void OnInAppControllerInitialized();

        public abstract void BtnShow();

        protected void CheckTime()
        {
            if (_discountData == null || !_discountData.IsAvailable())
            {
                // Cancels every Invoke scheduled on this component, so a repeating timer call
                // stops before the object is deactivated.
                CancelInvoke();
                gameObject.SetActive(false);
                return;
            }
            _discountLabel.text = string.Format(DISCOUNT_FORMAT, _discountData.DiscountPercent);
            _timerLabel.text = DiscountData.GetFormattedTimer(_discountData.GetTimeToEnd());
        }
    }
}
