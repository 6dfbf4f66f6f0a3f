// Stand-in for the Unity engine: UnityEngine.WWW. Only this machine is reachable: a request to 127.0.0.1 or localhost
// is sent over HTTP and answered at the next frame; any other host fails at the next frame, as with no network.
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private const string NoNetworkError = "Cannot resolve destination host";
        private const int LoopbackTimeoutMs = 10000;

        private static readonly HttpClient Http = new HttpClient();

        private readonly int _startFrame;
        private readonly Task<HttpResponseMessage> _request;
        private Texture2D _texture;
        private bool _answered;
        private string _error;
        private byte[] _bytes = new byte[0];

        public WWW(string url)
        {
            this.url = url;
            _startFrame = Time.frameCount;
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == "http" || uri.Scheme == "https") && uri.IsLoopback)
            {
                _request = Http.GetAsync(uri);
            }
        }

        public string url { get; }

        public bool isDone
        {
            get
            {
                if (Time.frameCount <= _startFrame)
                {
                    return false;
                }
                Answer();
                return true;
            }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public string error
        {
            get { return isDone ? _error : null; }
        }

        public string text
        {
            get { return isDone && _error == null ? System.Text.Encoding.UTF8.GetString(_bytes) : string.Empty; }
        }

        public byte[] bytes
        {
            get { return isDone && _error == null ? _bytes : new byte[0]; }
        }

        // The answer decoded as a PNG; Unity gives a failed request's texture as a small blank image.
        public Texture2D texture
        {
            get
            {
                if (_texture == null)
                {
                    _texture = new Texture2D(8, 8);
                    if (!_texture.LoadImage(bytes))
                    {
                        _texture = new Texture2D(8, 8);
                    }
                }
                return _texture;
            }
        }

        private void Answer()
        {
            if (_answered)
            {
                return;
            }
            _answered = true;
            if (_request == null)
            {
                _error = NoNetworkError;
                return;
            }
            try
            {
                // Unity's WWW never blocks the main thread, but this stub waits here up to 10
                // seconds for a loopback answer the first time isDone is read after the start
                // frame.
                if (!_request.Wait(LoopbackTimeoutMs))
                {
                    _error = "Request timeout";
                    return;
                }
                HttpResponseMessage response = _request.Result;
                _bytes = response.Content.ReadAsByteArrayAsync().Result;
                if (!response.IsSuccessStatusCode)
                {
                    _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (AggregateException e)
            {
                _error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        /// <summary>
        /// Unity's Dispose aborts an unfinished request, but this one does nothing, so a pending
        /// loopback request keeps running.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
