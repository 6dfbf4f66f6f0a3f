// Stand-in for DevToDev: DevToDev.CustomEventParams, the parameters of a custom event.
using System.Collections.Generic;

namespace DevToDev
{
    public class CustomEventParams
    {
        private readonly Dictionary<string, object> _params = new Dictionary<string, object>();

        public void AddParam(string key, string value)
        {
            _params[key] = value;
        }

        public void AddParam(string key, int value)
        {
            _params[key] = value;
        }
    }
}
