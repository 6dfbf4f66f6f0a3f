using System;
using System.IO;
using AdNetwork;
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
        private const int MaxFrames = 30;

        private readonly AdNetworkServer _adNetwork = new AdNetworkServer();

        public BannerAdsTests()
        {
            EngineLoop.Reset();
            SingletonMonoBehaviours.DestroyAll();
            var quariTo = Path.Combine(Application.persistentDataPath, "QuariTo");
            if (Directory.Exists(quariTo))
            {
                Directory.Delete(quariTo, true);
            }
        }

        public void Dispose()
        {
            _adNetwork.Dispose();
            EngineLoop.Reset();
            SingletonMonoBehaviours.DestroyAll();
        }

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
            File.WriteAllText(Path.Combine(data, "server.txt"), _adNetwork.Start());
        }

        private static bool RunUntil(Func<bool> done)
        {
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
            Assert.Equal(2, banner.GetComponent<Image>().sprite.texture.height);

            banner.GetComponent<Button>().onClick.Invoke();

            Assert.True(RunUntil(() => clicked));
            Assert.Equal(1, _adNetwork.Clicks(7));
            Assert.False(banner.gameObject.activeInHierarchy);
        }
    }
}
