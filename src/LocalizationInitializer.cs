/*
 * On its first Awake, switches SmartLocalization to en-GB when that culture is supported, then
 * caches every key's text value from the manager into a static dictionary. GetValue reads from
 * that cache and returns false with a null value while the cache is empty. Because the cache is
 * static and is filled only when empty, it is built once per process.
 */
using SmartLocalization;
using System.Collections.Generic;
using UnityEngine;

public class LocalizationInitializer : MonoBehaviour
{
    private static readonly string DEFAULT_LANGUAGE = "en-GB";

    private static Dictionary<string, string> _defaultValues = new Dictionary<string, string>();

    protected void Awake ()
    {
        // If en-GB is unsupported, the current language stays loaded, and the cache captures that
        // culture's values instead.
        if (LanguageManager.Instance.IsCultureSupported(DEFAULT_LANGUAGE))
        {
            LanguageManager.Instance.ChangeLanguage(DEFAULT_LANGUAGE);
        }
        InitDefaultLanguageValues();
	}

    public static bool GetValue(string key, out string value)
    {
        if (_defaultValues.Count > 0)
        {
            return _defaultValues.TryGetValue(key, out value);
        }
        value = null;
        return false;           
    }

    private static void InitDefaultLanguageValues()
    {
        // Later Awake calls, including those from other instances, reuse the first snapshot and do
        // not reload it after a language change.
        if (_defaultValues.Count > 0)
        {
            return;
        }

        if (LanguageManager.HasInstance)
        {
            var keys = LanguageManager.Instance.GetAllKeys();
            foreach(string key in keys)
            {                
                _defaultValues.Add(key, LanguageManager.Instance.GetTextValue(key));
            }
        }
    }
}
