// Stand-in for the Unity engine: UnityEngine.WWW (there is no network: a request finishes at the next frame with an error).
using System;
using System.Net;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private const string NoNetworkError = "Cannot resolve destination host";

        private readonly int _startFrame;
        private Texture2D _texture;

        public WWW(string url)
        {
            this.url = url;
            _startFrame = Time.frameCount;
        }

        public string url { get; }

        public bool isDone
        {
            get { return Time.frameCount > _startFrame; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public string error
        {
            get { return isDone ? NoNetworkError : null; }
        }

        public string text
        {
            get { return string.Empty; }
        }

        public byte[] bytes
        {
            get { return new byte[0]; }
        }

        // Unity gives a failed request's texture as a small blank image.
        public Texture2D texture
        {
            get
            {
                if (_texture == null)
                {
                    _texture = new Texture2D(8, 8);
                }
                return _texture;
            }
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        public void Dispose()
        {
        }
    }
}
