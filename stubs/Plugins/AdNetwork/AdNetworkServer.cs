// Stand-in for the QuariTo ad network's server: serves the banners it holds, one after another, with their images,
// and counts the shows and clicks reported for each. It answers SDK version 13, as the SDK in the game sends.
using System.Collections.Generic;
using System.Collections.Specialized;
using Newtonsoft.Json;
using LoopbackHttp;

namespace AdNetwork
{
    public class AdNetworkServer : LoopbackHttpServer
    {
        private const string SdkVersion = "13";
        private const string WrongVersion = "-1";
        private const string NoBanner = "1";
        private const string WrongToken = "2";

        private readonly object _lock = new object();
        private readonly List<Banner> _banners = new List<Banner>();
        private readonly Dictionary<string, int> _tokens = new Dictionary<string, int>();
        private int _next;

        private class Banner
        {
            public int Bid;
            public int Cid;
            public string Unique;
            public string Link;
            public byte[] Image;
            public int Shows;
            public int Clicks;
        }

        // A banner of campaign cid; its image is a PNG; link is the advertised app's store link or bundle id.
        public void AddBanner(int bid, int cid, string unique, string link, byte[] image)
        {
            lock (_lock)
            {
                _banners.Add(new Banner { Bid = bid, Cid = cid, Unique = unique, Link = link, Image = image });
            }
        }

        public int Shows(int bid)
        {
            lock (_lock)
            {
                return Find(bid) == null ? 0 : Find(bid).Shows;
            }
        }

        public int Clicks(int bid)
        {
            lock (_lock)
            {
                return Find(bid) == null ? 0 : Find(bid).Clicks;
            }
        }

        private Banner Find(int bid)
        {
            return _banners.Find(b => b.Bid == bid);
        }

        protected override byte[] Answer(string path, NameValueCollection query, out string contentType)
        {
            lock (_lock)
            {
                if (path.StartsWith("/images/"))
                {
                    contentType = "image/png";
                    var image = _banners.Find(b => path == "/images/" + b.Unique + ".png");
                    return image == null ? null : image.Image;
                }
                if (query["v"] != SdkVersion)
                {
                    return Json(Failure(WrongVersion), out contentType);
                }
                switch (path)
                {
                    case "/":
                        return Json(Load(), out contentType);
                    case "/increase/":
                        return Json(Show(query), out contentType);
                    case "/click/increase/":
                        return Json(Click(query), out contentType);
                    default:
                        contentType = null;
                        return null;
                }
            }
        }

        private string Load()
        {
            if (_banners.Count == 0)
            {
                return Failure(NoBanner);
            }
            var banner = _banners[_next++ % _banners.Count];
            return JsonConvert.SerializeObject(new
            {
                success = true,
                error = 0,
                v = SdkVersion,
                result = new
                {
                    url = Address + "/images/" + banner.Unique + ".png",
                    link = banner.Link,
                    bid = banner.Bid,
                    cid = banner.Cid,
                    unique = banner.Unique
                }
            });
        }

        private string Show(NameValueCollection query)
        {
            var banner = Find(int.TryParse(query["bid"], out int bid) ? bid : 0);
            if (banner == null || query["cid"] != banner.Cid.ToString())
            {
                return Failure(NoBanner);
            }
            banner.Shows++;
            string token = System.Guid.NewGuid().ToString("N");
            _tokens[token] = banner.Bid;
            return JsonConvert.SerializeObject(new { success = true, v = SdkVersion, result = new { token } });
        }

        // A click counts once, for a banner that was shown with this token.
        private string Click(NameValueCollection query)
        {
            string token = query["token"] ?? string.Empty;
            if (!_tokens.TryGetValue(token, out int bid) || query["bid"] != bid.ToString())
            {
                return Failure(WrongToken);
            }
            _tokens.Remove(token);
            Find(bid).Clicks++;
            return JsonConvert.SerializeObject(new { success = true, v = SdkVersion });
        }

        private static string Failure(string error)
        {
            return JsonConvert.SerializeObject(new { success = false, error, v = SdkVersion });
        }
    }
}
