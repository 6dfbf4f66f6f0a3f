// Stand-in for the cross-promotion server: serves the banners' configuration (its version, the app's id and the
// banners it holds) at /config, and each banner's image at its file name; it counts the downloads of each image.
using System.Collections.Generic;
using System.Collections.Specialized;
using Newtonsoft.Json;
using LoopbackHttp;

namespace CrossPromo
{
    public class PromoServer : LoopbackHttpServer
    {
        private readonly object _lock = new object();
        private readonly List<Banner> _banners = new List<Banner>();
        private readonly Dictionary<string, int> _downloads = new Dictionary<string, int>();
        private int _version = 1;
        private readonly int _applicationId;

        private class Banner
        {
            public bool Active;
            public string Banner_ID;
            public string Banner_File;
            public string Banner_Link;
            public int Percent;
            [JsonIgnore]
            public byte[] Image;
        }

        public PromoServer(int applicationId)
        {
            _applicationId = applicationId;
        }

        public string ConfigUrl
        {
            get { return Address + "/config"; }
        }

        // A banner shown as often as its percent among the others; the image is a PNG served as id.png.
        public void AddBanner(string id, string link, int percent, bool active, byte[] image)
        {
            lock (_lock)
            {
                _banners.Add(new Banner { Active = active, Banner_ID = id, Banner_File = id + ".png", Banner_Link = link, Percent = percent, Image = image });
            }
        }

        // A new version of the configuration: the game downloads the images again.
        public void RaiseVersion()
        {
            lock (_lock)
            {
                _version++;
            }
        }

        public int Downloads(string id)
        {
            lock (_lock)
            {
                return _downloads.TryGetValue(id, out int count) ? count : 0;
            }
        }

        protected override byte[] Answer(string path, NameValueCollection query, out string contentType)
        {
            lock (_lock)
            {
                if (path == "/config")
                {
                    return Json(JsonConvert.SerializeObject(new { Version = _version, Application_ID = _applicationId, Banners = _banners }), out contentType);
                }
                contentType = "image/png";
                var banner = _banners.Find(b => path == "/" + b.Banner_File);
                if (banner == null)
                {
                    return null;
                }
                _downloads[banner.Banner_ID] = Downloads(banner.Banner_ID) + 1;
                return banner.Image;
            }
        }
    }
}
