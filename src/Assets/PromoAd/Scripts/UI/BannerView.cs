/*
 * Shows one promo banner on a panel that starts hidden. Taps on the banner and on the close button
 * go to callbacks, and each callback gets the BannerInfo last passed to Show. Show, OnClick and
 * OnClose return the view, so calls can be chained, e.g. view.Show(sprite,
 * info).OnClick(open).OnClose(done).
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.CrossPromo.UI
{
    // The promo banner screen: the banner's image, tapped to open the advertised app, and a close button.
    public class BannerView : MonoBehaviour
    {
        [SerializeField] private GameObject _panel;
        [SerializeField] private Image _image;
        [SerializeField] private Button _bannerButton;
        [SerializeField] private Button _closeButton;

        private BannerInfo _banner;
        /// <summary>
        /// Setting a callback again replaces the earlier one; when a callback is null, its tap does
        /// nothing.
        /// </summary>
        private Action<BannerInfo> _clickCallback;
        private Action<BannerInfo> _closeCallback;

        private void Awake()
        {
            _bannerButton.onClick.AddListener(Click);
            _closeButton.onClick.AddListener(Close);
            _panel.SetActive(false);
        }

        public BannerView Show(Sprite sprite, BannerInfo banner)
        {
            _banner = banner;
            _image.sprite = sprite;
            _panel.SetActive(true);
            return this;
        }

        public BannerView OnClick(Action<BannerInfo> callback)
        {
            _clickCallback = callback;
            return this;
        }

        public BannerView OnClose(Action<BannerInfo> callback)
        {
            _closeCallback = callback;
            return this;
        }

        private void Click()
        {
            if (_clickCallback != null)
            {
                // A tap on the banner leaves the panel open; only Close hides it.
                _clickCallback(_banner);
            }
        }

        private void Close()
        {
            // The panel is hidden before the callback runs, so a callback that calls Show for the
            // next banner leaves that banner visible.
            _panel.SetActive(false);
            if (_closeCallback != null)
            {
                _closeCallback(_banner);
            }
        }
    }
}
