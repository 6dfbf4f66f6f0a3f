/*
 * Shows a promo banner on a panel. On Awake it asks BannerController for a random banner, and when
 * that banner arrives it sets the image, opens the panel and its extra panels, and shows the close
 * button. Hiding the panel while it is active raises OnPromoBannerClosed, and OpenBanner sends the
 * user to the banner's store link.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
namespace GALMEZA.Banners
{
    public class BannerListener : MonoBehaviour
    {
        [SerializeField]
        private Banner _active;

        /// <summary>
        /// Driven by the main panel alone; the extra panels only follow it in SetActiveBanner.
        /// </summary>
        private bool IsActive
        {
            get
            {
                return _panel.activeInHierarchy;
            }
        }
        Action<Banner> banner;
        [SerializeField]
        private GameObject _panel;
        [SerializeField]
        private GameObject[] _panels;
        [SerializeField]
        private GameObject _closeButton;

        [SerializeField]
        private Image _image;
        void Awake()
        {
            BannerController.Instance.GetRandomBanner(ShowBanner);

        }
        [ContextMenu("Show Banner")]

        public void ShowBanner(Banner banner)
        {
            Debug.Log("ShowBanner");
            _active = banner;
            SetSprite(banner.sprite);
            SetActiveBanner(true);
            _closeButton.SetActive(true);
        }

        IEnumerator WaitForShow()
        {
            while (!_active.IsLoaded)
            {
                yield return null;
            }
            SetSprite(_active.sprite);
            yield return null;
        }

        void SetSprite(Sprite sprite)
        {
            _image.sprite = sprite;
        }

        public static event System.Action OnPromoBannerClosed;

        public IEnumerator SetActiveCloseButton(bool state, float delay)
        {
            yield return new WaitForSeconds(delay);
            _closeButton.SetActive(state);
        }

        public void SetActiveBanner(bool state)
        {
            // The event fires only on a shown-to-hidden change, so hiding an already hidden panel
            // stays silent.
            if (IsActive && !state)
            {
                OnPromoBannerClosedRecieved();
            }
            _panel.SetActive(state);
            foreach (var i in _panels)
            {
                i.SetActive(state);
            }
        }
        public void OpenBanner()
        {
            Application.OpenURL(this._active.marketURL);
        }

        void OnPromoBannerClosedRecieved()
        {
            if (OnPromoBannerClosed != null)
                OnPromoBannerClosed();
        }
    }
}
