/*
 * Builds the promo banner list once a JSON-load event reports success. It downloads a config from
 * the content server and parses it, dropping entries marked don't-show or test-only and those
 * pointing at the running app's own bundle. It then loads the Banner scene additively when any
 * banners remain. Callers ask for a random banner through GetRandomBanner, which waits for
 * initialisation, picks a key weighted by ShowRate, and downloads that key's image on first use.
 * The IsLoading flag keeps concurrent requests from fetching the same image twice, and
 * OnPromoBannerLoad tells listeners whether any banner is available.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using GALMEZA.Patterns;
using System;
using System.IO;
using System.Text;

namespace GALMEZA.Banners
{
    public class BannerController : Singleton<BannerController>
    {

        public string MarketPrefix { get; private set; }

        public static event Action<bool> OnPromoBannerLoad;

        #region config

        public const string CONFIG_NAME = "BannerConfig";
        private string CONFIG_URL;

        public readonly string[] MarketPrefixs = {
        "https://play.google.com/store/apps/details?id=",
        "https://itunes.apple.com/ru/app/"
    };

        /// <summary>
        /// The default config holds one BannerData whose ShowType is 1 (test only), so parsing with
        /// no downloaded data yields no banners.
        /// </summary>
        private BannerConfig _config = new BannerConfig();

        #endregion

        /// <summary>
        /// Keyed by image URL; filled only by ParseConfig.
        /// </summary>
        private Dictionary<string, Banner> _banners = new Dictionary<string, Banner>();

        public bool IsInited { get { return _isInited; } }

        private bool _isInited;

        private void Start()
        {
        } 
        private void OnEnable()
        {
            // Init runs only through this handler, each time a true load event arrives while the
            // component is enabled.
            Verify.OnJsonLoaded += OnSuccessGetJsonHandler;
        }
        void OnDisable()
        {
            Verify.OnJsonLoaded -= OnSuccessGetJsonHandler;
        }

        void OnSuccessGetJsonHandler(bool isJsonLoaded)
        {
            if (isJsonLoaded)
            {
                StartCoroutine(Init());
            }
        }

        IEnumerator Init()
        {
            var fileName = "Banners/BannersConfig";
            CONFIG_URL = ContentManager.SERVER_IP + "/?file=" + fileName;

            // The first prefix is always used, so every market link is built from it.
            MarketPrefix = MarketPrefixs[0];
            if (!string.IsNullOrEmpty(CONFIG_URL))
            {
                yield return Base.WWWLoad(CONFIG_URL, null, null, ParseConfig);
            }
            else
            {
                ParseConfig(string.Empty);
            }

        }

        void ParseConfig(string data)
        {
            Debug.Log("Banner Config Downloaded!");
            // An empty string keeps the current _config, either the default or the last one
            // parsed.
            if(data.Length > 0)
            { 
            Debug.Log("Parsing Config");
                _config = JsonUtility.FromJson<BannerConfig>(data);
            }
            // Clearing first lets a repeated load rebuild the list instead of meeting duplicate
            // keys from the previous run.
            _banners.Clear();
            foreach (var bannerData in _config.bannersData)
            {
                if (bannerData.ShowType == BannerConfig.DONT_SHOW)
                    continue;

                if (bannerData.ShowType == BannerConfig.TEST_ONLY)
                    continue;

                // Skips banners advertising the running app itself, using a substring match on the
                // bundle field.
                if (bannerData.bundle.Contains(Application.bundleIdentifier))
                    continue;
                // Dictionary.Add throws if two entries share an imageUrl.
                _banners.Add(bannerData.imageUrl, new Banner
                {
                    marketURL = MarketPrefix + bannerData.bundle,
                    ShowRate = bannerData.ShowRate,
                });
            }
            // Set even when no banner survives, so LoadRandomBanner stops waiting either way.
            _isInited = true;
            Debug.Log("_banners.Keys.Count " + _banners.Keys.Count);

            OnPromoBannerLoadRecieved(_banners.Keys.Count > 0);


            if (_banners.Keys.Count == 0)
                return;

            // The Banner scene is loaded additively only once, and only when there is something to
            // show.
            if (!SceneManager.GetSceneByName("Banner").isLoaded)
            {
                SceneManager.LoadSceneAsync("Banner", LoadSceneMode.Additive);
            }
        }

        [ContextMenu("Create Config")]
        public void CreateConfigExample()
        {
            string str = JsonUtility.ToJson(new BannerConfig());
            Base.SaveFile(Encoding.Default.GetBytes(str), Application.streamingAssetsPath + Path.DirectorySeparatorChar + CONFIG_NAME, Base.SaveMode.Rewrite);
        }

        public void GetRandomBanner(System.Action<Banner> callback)
        {
            StartCoroutine(LoadRandomBanner(callback));
        }

        IEnumerator LoadRandomBanner(System.Action<Banner> callback)
        {
            while (!IsInited)
            {
                Debug.Log("!IsInited");
                yield return null;
            }

            // Keys and Values of the same dictionary enumerate in matching order, so each URL
            // lines up with its own ShowRate weight.
            var rnd = _banners.Keys.ToArray().PickRandomWithPercents(_banners.Values.Select(x => x.ShowRate).ToArray());
            Debug.Log("RND " + rnd);
            string randomImageUrl = rnd;
            // Another request may already be downloading this image; waiting here keeps it from
            // being fetched twice.
            while (_banners[randomImageUrl].IsLoading)
            {
                yield return null;
            }

            if (!_banners[randomImageUrl].IsLoaded)
            {
                _banners[randomImageUrl].IsLoading = true;
                System.Action<Sprite> initBanner = (Sprite sprite) =>
                {
                    _banners[randomImageUrl].sprite = sprite;
                    _banners[randomImageUrl].IsLoaded = true;
                    _banners[randomImageUrl].IsLoading = false;
                };

                yield return Load(randomImageUrl, initBanner);
                // Load skips the callback on a download error, so the flag is also reset here. The
                // banner is then handed over with IsLoaded false and no sprite.
                _banners[randomImageUrl].IsLoading = false;

            }
            callback(_banners[randomImageUrl]);
        }

        IEnumerator Load(string url, System.Action<Sprite> callback)
        {
            var imageUrlWWW = new WWW(url);

            yield return imageUrlWWW;
            Debug.Log("[BannerController] Load Image " + url);
            if (imageUrlWWW.error != null)
            {
                Debug.Log("[BannerController] Load Image Error .. " + imageUrlWWW.error);
                yield break;
            }

            if (imageUrlWWW.texture != null)
            {
                // The sprite covers a fixed 1280 by 720 region from the texture's lower-left
                // corner, with its pivot at that corner.
                var sprite = Sprite.Create(imageUrlWWW.texture, new Rect(0, 0, 1280, 720), Vector2.zero);
                if (callback != null)
                    callback(sprite);
            }
        }

        public void LoadBanner(string url, System.Action<Sprite> callback)
        {
            StartCoroutine(Load(url, callback));
        }



        private void OnPromoBannerLoadRecieved(bool isLoad)
        {
            if (OnPromoBannerLoad != null)
                OnPromoBannerLoad(isLoad);
        }
    }

    [Serializable]
    class BannerConfig
    {
        public const int DONT_SHOW = 0;
        public const int TEST_ONLY = 1;
        public const int ALWAYS_SHOW = 2;

        public BannerData[] bannersData = { new BannerData() };

    }

    [Serializable]
    public class BannerData
    {
        public string bundle = string.Empty;
        public string imageUrl = string.Empty;
        public int ShowType = 1;
        public float ShowRate = 1;
    }
}
