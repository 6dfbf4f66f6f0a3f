/*
 * One canvas shows either a banner image or an error text. It is created from a Resources prefab
 * the first time instance is read, and it is kept across scene loads. Banner taps are reported to
 * QuariToBannerCache with their delay and screen position. Closing hides both panels and tells the
 * cache. Both panels start hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PelteTra.Unity.Api
{
    // The ad network's banner screen: the banner image, tapped to open the advertised app, and its close button.
    public class QuariToCanvas : MonoBehaviour
    {
        private const string PrefabPath = "QuariTo/QuariToCanvas";

        private static QuariToCanvas _instance;

        [SerializeField] private GameObject _bannerPanel;
        [SerializeField] private Image _bannerImage;
        [SerializeField] private Button _bannerButton;
        [SerializeField] private Button _closeButton;
        [SerializeField] private GameObject _errorPanel;
        [SerializeField] private Text _errorText;

        /// <summary>
        /// Real time of the last banner Show, used to measure the click delay.
        /// </summary>
        private float _shownAt;

        public static QuariToCanvas instance
        {
            get
            {
                // Unity's equality check also treats a destroyed canvas as null, so a new one is
                // created on the next access.
                if (_instance == null)
                {
                    var go = Instantiate(Resources.Load<GameObject>(PrefabPath));
                    DontDestroyOnLoad(go);
                    _instance = go.GetComponent<QuariToCanvas>();
                }
                return _instance;
            }
        }

        private void Awake()
        {
            _bannerButton.onClick.AddListener(Click);
            _closeButton.onClick.AddListener(Close);
            _bannerPanel.SetActive(false);
            _errorPanel.SetActive(false);
        }

        public void Show(BannerObject banner)
        {
            _bannerImage.sprite = banner.sprite;
            // realtimeSinceStartup ignores time scale, so a paused game still measures the real
            // delay.
            _shownAt = Time.realtimeSinceStartup;
            _bannerPanel.SetActive(true);
        }

        public void Show(QuariToExceptionType exception)
        {
            // Shows the enum member's name, e.g. WRONG_SDK_VERSION.
            _errorText.text = exception.ToString();
            _errorPanel.SetActive(true);
        }

        public void Hide()
        {
            _bannerPanel.SetActive(false);
            _errorPanel.SetActive(false);
        }

        private void Click()
        {
            var position = Input.mousePosition;
            var clickInfo = new QuariToBannerClickInfo();
            // Milliseconds since the banner appeared, truncated: shown at 12.0 s and tapped at
            // 13.25 s gives 1250.
            clickInfo.time = (long)((Time.realtimeSinceStartup - _shownAt) * 1000);
            // Pointer position in screen pixels, truncated to whole numbers.
            clickInfo.clickPosX = (int)position.x;
            clickInfo.clickPosY = (int)position.y;
            QuariToBannerCache.Click(clickInfo);
        }

        private void Close()
        {
            // Hides the error panel as well as the banner.
            Hide();
            QuariToBannerCache.Close();
        }
    }

}
