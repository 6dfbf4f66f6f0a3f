// Stand-in for the SimpleJSON library: SimpleJSON.JSONNode, a node of parsed JSON over a Newtonsoft.Json token. A missing key gives an empty node whose text is null.
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public class JSONNode
    {
        private readonly JToken _token;

        internal JSONNode(JToken token)
        {
            _token = token;
        }

        public JSONNode this[string aKey]
        {
            get
            {
                var obj = _token as JObject;
                return new JSONNode(obj != null ? obj[aKey] : null);
            }
        }

        public static implicit operator string(JSONNode d)
        {
            if (d == null || d._token == null || d._token.Type == JTokenType.Null)
            {
                return null;
            }

            var value = d._token as JValue;
            if (value == null)
            {
                return "";
            }
            return System.Convert.ToString(value.Value, CultureInfo.InvariantCulture);
        }

        public override string ToString()
        {
            return _token == null ? "" : _token.ToString(Formatting.None);
        }
    }
}
