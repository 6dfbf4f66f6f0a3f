// Stand-in for Firebase Remote Config: Firebase.RemoteConfig.ConfigValue, one configured value.
namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        private readonly string _stringValue;

        internal ConfigValue(string stringValue)
        {
            _stringValue = stringValue;
        }

        public string StringValue
        {
            get { return _stringValue; }
        }
    }
}
