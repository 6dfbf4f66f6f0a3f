using System;
using System.IO;
using AdNetwork;
using ContentService;
using CrossPromo;
using GALMEZA.Banners;
using GALMEZA.CrossPromo;
using PelteTra.Unity.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The banners that advertise other apps: the QuariTo ad network's SDK and the cross-promotion.
    [Collection("Engine")]
    public class BannerAdsTests : IDisposable
    {
        /// <summary>
        /// Limits the local RunUntil, so a failing test returns false and does not hang.
        /// </summary>
        private const int MaxFrames = 30;
        /// <summary>
        /// Used for the promo server and also in the "BannerConfigurationVersion" pref key, which
        /// gives "BannerConfigurationVersion5".
        /// </summary>
        private const int ApplicationId = 5;

        private readonly AdNetworkServer _adNetwork = new AdNetworkServer();
        private readonly PromoServer _promo = new PromoServer(ApplicationId);
        private readonly ContentServer _content = new ContentServer();
        private bool? _promoShown;
        private bool _promoClosed;

        /// <summary>
        /// Engine state, singletons and the cache folders left by earlier tests are cleared, so
        /// every banner is downloaded fresh and the download counts start at zero.
        /// </summary>
        public BannerAdsTests()
        {
            EngineLoop.Reset();
            SingletonMonoBehaviours.DestroyAll();
            foreach (var folder in new[] { "QuariTo", "Promo" })
            {
                var path = Path.Combine(Application.persistentDataPath, folder);
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
            }
        }

        /// <summary>
        /// The cross-promo events are static and outlive this instance, so its handlers are
        /// removed; deleting contentserver.json stops later game starts from finding this server.
        /// </summary>
        public void Dispose()
        {
            _adNetwork.Dispose();
            _promo.Dispose();
            _content.Dispose();
            File.Delete(Path.Combine(Application.persistentDataPath, "contentserver.json"));
            GALMEZA.CrossPromo.BannerController.OnBannerShow -= OnPromoShown;
            GALMEZA.CrossPromo.BannerController.OnBannerClosed -= OnPromoClosed;
            StopHost();
        }

        /// <summary>
        /// Only the size matters: the tests tell banners apart by their image width or height.
        /// </summary>
        private static byte[] Png(int width, int height)
        {
            var texture = new Texture2D(width, height);
            texture.SetPixel(1, 1, Color.red);
            return texture.EncodeToPNG();
        }

        private void PointSdkAtAdNetwork()
        {
            var data = Path.Combine(Application.persistentDataPath, "QuariTo", "data");
            Directory.CreateDirectory(data);
            // Start gives the ad network's address, which is written where the SDK reads its
            // server from.
            File.WriteAllText(Path.Combine(data, "server.txt"), _adNetwork.Start());
        }

        private static bool RunUntil(Func<bool> done)
        {
            // done is checked once more after the last frame, so the result also counts a frame
            // that finished it.
            for (int i = 0; i < MaxFrames && !done(); i++)
            {
                EngineLoop.Frame();
            }
            return done();
        }

        [Fact]
        public void TheSdkLoadsABannerFromTheAdNetworkCachesItsImageAndCountsAShowAndAClick()
        {
            _adNetwork.AddBanner(7, 3, "raft_summer", "com.example.raft", Png(4, 2));
            PointSdkAtAdNetwork();
            // The SDK component must be in the scene before ads are requested.
            new GameObject("QuariTo").AddComponent<QuariTo>();

            bool? shown = null;
            var clicked = false;
            QuariTo.LoadAndShowAds().OnShow(status => shown = status).OnClick(() => clicked = true);

            Assert.True(RunUntil(() => shown.HasValue));
            Assert.True(shown.Value);
            Assert.Equal(1, _adNetwork.Shows(7));
            var cached = QuariToImageCache.LoadCachedImage("raft_summer");
            Assert.Equal(4, cached.width);
            Assert.Equal("raft_summer", QuariToImageCache.GetCache("raft_summer").key);
            var canvas = QuariToCanvas.instance;
            var banner = canvas.transform.Find("Banner/Image");
            Assert.True(banner.gameObject.activeInHierarchy);
            // The 4×2 image put on the ad network comes back as a sprite 2 high.
            Assert.Equal(2, banner.GetComponent<Image>().sprite.texture.height);

            // Invokes the click directly, as a tap would; the click is counted and the banner
            // hidden over the next frames.
            banner.GetComponent<Button>().onClick.Invoke();

            Assert.True(RunUntil(() => clicked));
            Assert.Equal(1, _adNetwork.Clicks(7));
            Assert.False(banner.gameObject.activeInHierarchy);
        }
    
        // The promo server's banners (one switched off); statistics go nowhere.
        private void StartPromoServer()
        {
            // Weights 30, 70 and 100; "old" is switched off, so it is never downloaded despite its
            // weight, and pirates get 70 of the 100 that remain.
            _promo.AddBanner("island", "https://play.example/island", 30, true, Png(4, 4));
            _promo.AddBanner("pirates", "https://play.example/pirates", 70, true, Png(6, 3));
            _promo.AddBanner("old", "https://play.example/old", 100, false, Png(2, 2));
            _promo.Start();
        }

        // The content server with the app's settings, and the game finds it.
        private string StartContentServer()
        {
            var address = _content.Start();
            _content.AddFile("Verify/VerifyConfig", "{\"Timers\": {\"VerifyPaymentTime\": 30}, \"PrimaryBillingServer\": {\"IPAdress\": \"127.0.0.1\", \"Port\": 1}}");
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "contentserver.json"), "{\"url\": \"" + address + "\"}");
            return address;
        }

        private PromoDirector NewPromoDirector()
        {
            var banners = new JsonCollection { IPAdress = "127.0.0.1", Port = _promo.Port };
            return new PromoDirector(false, _promo.ConfigUrl, null, new JsonCollection { IPAdress = "127.0.0.1" }, banners);
        }

        private void OnPromoShown(bool isShown)
        {
            _promoShown = isShown;
        }

        private void OnPromoClosed()
        {
            _promoClosed = true;
        }

        [Fact]
        public void TheMenusCrossPromoShowsABannerFromThePromoSettingsAndPicksBannersByWeight()
        {
            // The promo's settings on the content server name its config and its banners server.
            StartPromoServer();
            StartContentServer();
            _content.AddFile("Promo/PromoSettings", "{\"ConfigUrl\": \"" + _promo.ConfigUrl + "\", \"StatisticServer\": {\"IPAdress\": \"127.0.0.1\"},"
                + " \"BannersServer\": {\"IPAdress\": \"127.0.0.1\", \"Port\": " + _promo.Port + "}}");
            // Subscribed before the menu starts so the first show is caught.
            GALMEZA.CrossPromo.BannerController.OnBannerShow += OnPromoShown;
            GALMEZA.CrossPromo.BannerController.OnBannerClosed += OnPromoClosed;
            OlderGameFlowTests.StartMenu();

            Assert.True(RunUntil(() => _promoShown.HasValue));
            Assert.True(_promoShown.Value);
            // The switched-off banner is never downloaded.
            Assert.Equal(0, _promo.Downloads("old"));
            var image = UnityEngine.Object.FindObjectOfType<GALMEZA.CrossPromo.UI.BannerView>().transform.Find("Panel/Image");
            Assert.True(image.gameObject.activeInHierarchy);
            image.parent.Find("Close").GetComponent<Button>().onClick.Invoke();
            Assert.True(_promoClosed);
            Assert.False(image.gameObject.activeInHierarchy);

            // Of many banners shown, the pirates' (weight 70) are about seven in ten.
            var director = NewPromoDirector();
            director.LoadPromo();
            Assert.True(RunUntil(() => director.BannersLoaded));
            var pirates = 0;
            // 400 draws at 70% give about 280 pirates, with a spread of about 9 (the square root
            // of 400 × 0.7 × 0.3 = 84); 240 to 320 allows about 4.4 of those either way.
            for (int i = 0; i < 400; i++)
            {
                director.ShowBanner();
                Assert.True(image.gameObject.activeInHierarchy);
                // Only the pirates' image is 6 wide; the island's is 4.
                pirates += image.GetComponent<Image>().sprite.texture.width == 6 ? 1 : 0;
            }
            Assert.InRange(pirates, 240, 320);
        }

        [Fact]
        public void CachedPromoBannersAreKeptWhileTheConfigVersionStaysAndLoadedAgainOnANewOne()
        {
            // With no stored version the first load must download every banner.
            PlayerPrefs.DeleteKey("BannerConfigurationVersion" + ApplicationId);
            StartPromoServer();
            var director = NewPromoDirector();
            director.LoadPromo();
            Assert.True(RunUntil(() => director.BannersLoaded));

            var again = NewPromoDirector();
            again.LoadPromo();
            Assert.True(RunUntil(() => again.BannersLoaded));
            // Same config version: the second director uses the cached images, so pirates are
            // downloaded only once.
            Assert.Equal(1, _promo.Downloads("pirates"));

            // A new version makes the next load fetch the images again, so the pirates count rises
            // to 2.
            _promo.RaiseVersion();
            var updated = NewPromoDirector();
            updated.LoadPromo();
            Assert.True(RunUntil(() => updated.BannersLoaded));
            Assert.Equal(2, _promo.Downloads("pirates"));
        }
    
        [Fact]
        public void TheOlderPromoLoadsItsConfigOnceTheAppSettingsComeAndTheBannerSceneShowsAnotherAppsBanner()
        {
            var address = StartContentServer();
            _content.AddFile("Banners/BannersConfig", "{\"bannersData\": ["
                + "{\"bundle\": \"com.example.pirates\", \"imageUrl\": \"" + address + "/pirates.png\", \"ShowType\": 2},"
                + "{\"bundle\": \"com.example.beta\", \"imageUrl\": \"" + address + "/beta.png\", \"ShowType\": 1},"
                + "{\"bundle\": \"com.example.hidden\", \"imageUrl\": \"" + address + "/hidden.png\", \"ShowType\": 0}]}");
            // Only pirates.png is served; the other two image URLs have no file behind them.
            _content.AddFile("pirates.png", Png(6, 3));
            OlderGameFlowTests.StartMenu();

            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<BannerListener>() != null
                && UnityEngine.Object.FindObjectOfType<BannerListener>().transform.Find("Panel").gameObject.activeSelf));
            Assert.True(Verify.Instance.JsonLoaded);
            // The 30 comes from the VerifyConfig file put on the content server.
            Assert.Equal(30f, Verify.Instance.Timers.VerifyPaymentTime);
            var panel = UnityEngine.Object.FindObjectOfType<BannerListener>().transform.Find("Panel");
            // Width 6 shows that the pirates' banner is on the panel.
            Assert.Equal(6, panel.Find("Image").GetComponent<Image>().sprite.texture.width);
            Assert.True(panel.Find("Close").gameObject.activeSelf);
        }

        [Fact]
        public void AnOlderPromoBannerWhoseImageFailsToLoadIsStillHandedOutWhenPickedAgain()
        {
            var address = StartContentServer();
            // missing.png is never added, so fetching the image fails.
            _content.AddFile("Banners/BannersConfig", "{\"bannersData\": [{\"bundle\": \"com.example.pirates\", \"imageUrl\": \"" + address + "/missing.png\", \"ShowType\": 2}]}");
            OlderGameFlowTests.StartMenu();
            // The panel still comes up even though the image load failed.
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<BannerListener>() != null
                && UnityEngine.Object.FindObjectOfType<BannerListener>().transform.Find("Panel").gameObject.activeSelf));

            GALMEZA.Banners.Banner again = null;
            // Picking a banner again must still return one when its image never loaded.
            GALMEZA.Banners.BannerController.Instance.GetRandomBanner(banner => again = banner);
            Assert.True(RunUntil(() => again != null));
        }
    }
}
