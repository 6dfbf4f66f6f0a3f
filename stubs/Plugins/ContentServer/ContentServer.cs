// Stand-in for the game's content server: serves the files it holds, asked for as /?file=name or by their path.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using LoopbackHttp;

namespace ContentService
{
    public class ContentServer : LoopbackHttpServer
    {
        private readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();

        public void AddFile(string name, string text)
        {
            AddFile(name, Encoding.UTF8.GetBytes(text));
        }

        public void AddFile(string name, byte[] data)
        {
            lock (_files)
            {
                _files[name] = data;
            }
        }

        protected override byte[] Answer(string path, NameValueCollection query, out string contentType)
        {
            string name = path == "/" ? query["file"] : path.Substring(1);
            contentType = name != null && name.EndsWith(".png") ? "image/png" : "application/octet-stream";
            lock (_files)
            {
                return name != null && _files.TryGetValue(name, out byte[] data) ? data : null;
            }
        }
    }
}
