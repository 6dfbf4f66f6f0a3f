// Stand-in for the Unity engine: UnityEngine.TextAsset (a text or binary file from Resources).
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            _bytes = bytes;
        }

        public byte[] bytes
        {
            get { return (byte[])_bytes.Clone(); }
        }

        public string text
        {
            get { return DecodeText(_bytes); }
        }

        private static string DecodeText(byte[] data)
        {
            if (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
            {
                return Encoding.UTF8.GetString(data, 3, data.Length - 3);
            }
            return Encoding.UTF8.GetString(data);
        }

        public override string ToString()
        {
            return text;
        }
    }
}
