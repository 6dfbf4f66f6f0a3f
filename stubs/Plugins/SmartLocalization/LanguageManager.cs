// Stand-in for the Smart Localization plug-in: SmartLocalization.LanguageManager. Reads the list of languages from Resources/Localization/Cultures and each language's key-to-text table from Resources/Localization/<language code>.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager : MonoBehaviour
    {
        private const string ResourceFolder = "Localization/";
        private const string CulturesFile = "Cultures";

        private static LanguageManager _instance;
        private static bool _dontDestroyOnLoad;

        private readonly List<SmartCultureInfo> _cultures = new List<SmartCultureInfo>();
        private readonly Dictionary<string, Dictionary<string, string>> _loadedLanguages = new Dictionary<string, Dictionary<string, string>>();
        private Dictionary<string, string> _texts = new Dictionary<string, string>();

        public event ChangeLanguageEventHandler OnChangeLanguage;

        public static LanguageManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    new GameObject("LanguageManager").AddComponent<LanguageManager>();
                }
                return _instance;
            }
        }

        public static bool HasInstance
        {
            get { return _instance != null; }
        }

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        public static void SetDontDestroyOnLoad()
        {
            _dontDestroyOnLoad = true;
            if (_instance != null)
            {
                Object.DontDestroyOnLoad(_instance.gameObject);
            }
        }

        public bool IsCultureSupported(string languageCode)
        {
            return FindCulture(languageCode) != null;
        }

        public void ChangeLanguage(string languageCode)
        {
            var culture = FindCulture(languageCode);
            if (culture == null)
            {
                Debug.LogError("LanguageManager: the language " + languageCode + " is not supported");
                return;
            }

            Dictionary<string, string> texts;
            if (!_loadedLanguages.TryGetValue(culture.languageCode, out texts))
            {
                texts = LoadTexts(culture.languageCode);
                _loadedLanguages.Add(culture.languageCode, texts);
            }

            _texts = texts;
            CurrentlyLoadedCulture = culture;
            if (OnChangeLanguage != null)
            {
                OnChangeLanguage(this);
            }
        }

        public string GetTextValue(string key)
        {
            string value;
            return key != null && _texts.TryGetValue(key, out value) ? value : null;
        }

        public List<string> GetKeysWithinCategory(string category)
        {
            var keys = new List<string>();
            foreach (var key in _texts.Keys)
            {
                if (key.StartsWith(category, System.StringComparison.Ordinal))
                {
                    keys.Add(key);
                }
            }
            return keys;
        }

        public List<string> GetAllKeys()
        {
            return new List<string>(_texts.Keys);
        }

        public string GetSystemLanguageEnglishName()
        {
            return Application.systemLanguage.ToString();
        }

        private void Awake()
        {
            if (_instance != null && _instance != this)
            {
                Object.Destroy(gameObject);
                return;
            }

            _instance = this;
            if (_dontDestroyOnLoad)
            {
                Object.DontDestroyOnLoad(gameObject);
            }

            LoadCultures();
            var startCulture = FindSystemCulture();
            if (startCulture != null)
            {
                ChangeLanguage(startCulture.languageCode);
            }
        }

        private void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }

        private void LoadCultures()
        {
            var asset = Resources.Load<TextAsset>(ResourceFolder + CulturesFile);
            if (asset == null)
            {
                Debug.LogError("LanguageManager: no list of languages at Resources/" + ResourceFolder + CulturesFile);
                return;
            }

            var cultures = JsonConvert.DeserializeObject<List<SmartCultureInfo>>(asset.text);
            if (cultures != null)
            {
                _cultures.AddRange(cultures);
            }
        }

        private static Dictionary<string, string> LoadTexts(string languageCode)
        {
            var asset = Resources.Load<TextAsset>(ResourceFolder + languageCode);
            if (asset == null)
            {
                Debug.LogError("LanguageManager: no texts at Resources/" + ResourceFolder + languageCode);
                return new Dictionary<string, string>();
            }

            return JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text) ?? new Dictionary<string, string>();
        }

        private SmartCultureInfo FindCulture(string languageCode)
        {
            return _cultures.Find(culture => culture.languageCode == languageCode);
        }

        private SmartCultureInfo FindSystemCulture()
        {
            var systemLanguage = GetSystemLanguageEnglishName();
            var culture = _cultures.Find(c => c.englishName != null && c.englishName.StartsWith(systemLanguage, System.StringComparison.Ordinal));
            return culture ?? (_cultures.Count > 0 ? _cultures[0] : null);
        }
    }
}
