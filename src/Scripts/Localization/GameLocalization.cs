/*
 * Holds one language's strings as a key-to-text dictionary loaded from a JSON TextAsset at
 * Resources/Localization/<language>. Localize loads the language stored in settings on first use
 * and falls back to the key itself. ChangeLanguage reloads the strings and raises
 * OnLocalizationChanged so listeners refresh.
 */
using System;
using System.Linq;
using UnityEngine;
using Core.Settings;
using System.Collections.Generic;
using Newtonsoft.Json;

public static class GameLocalization
{
	public const string RESOURCE_PATH = "Localization";

	private const LanguageType DEFAULT_LANGUAGE = LanguageType.ru;

	/// <summary>
	/// The numeric values matter because Localize casts the settings value to this enum.
	/// </summary>
	public enum LanguageType
	{
		en = 0,
		es = 1,
		pt = 2,
		ru = 3,
	}
	private static IDictionary<string, string> _localizationMap;

	public static event Action OnLocalizationChanged;

	private static void Initialize(LanguageType language)
	{
		// The enum name forms the file name: LanguageType.es loads Localization/es.
		var asset = Resources.Load<TextAsset>($"{RESOURCE_PATH}/{language}");
		if (asset == null)
		{
			throw new NullReferenceException(string.Format("Localization at path {0}/{1} not founded", RESOURCE_PATH, language));
		}

		if (_localizationMap == null)
		{
			_localizationMap = new Dictionary<string, string>();
		}
		else
		{
			_localizationMap.Clear();
		}
        _localizationMap = JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);

        var keys = _localizationMap.Keys.ToArray();
        foreach (var key in keys)
        {
            // Turns the literal backslash-n sequence in the JSON text into real line breaks.
            _localizationMap[key] = _localizationMap[key].Replace(@"\n", Environment.NewLine);
        }

        RaiseOnLocalizationChanged();
	}

	public static string Localize(string key)
	{
		if (!IsInitialized())
		{
			Initialize((LanguageType)(int)SettingsController.GetSettingsByType(SettingsController.SettingsType.LanguageNumber));
			Debug.LogWarning($"Localization is not initializaed! {key}");
			// After Initialize the map is set, so the recursive call goes straight to the lookup.
			return Localize(key);
		}

		// Missing keys and empty values return the key unchanged.
		if (!_localizationMap.ContainsKey(key) || string.IsNullOrEmpty(_localizationMap[key]))
		{
			return key;
		}

		return _localizationMap[key];
	}

	private static bool IsInitialized()
	{
		return _localizationMap != null;
	}

	public static void ChangeLanguage(LanguageType language)
	{
		Initialize(language);
	}

	private static void RaiseOnLocalizationChanged()
	{
		if (OnLocalizationChanged != null) OnLocalizationChanged();
	}

	/// <summary>
	/// Maps the OS language to a supported one and uses English for anything else.
	/// </summary>
	public static LanguageType GetDefaultLanguage()
	{
		switch (Application.systemLanguage)
		{
			case SystemLanguage.Spanish:
				return LanguageType.es;
			case SystemLanguage.Portuguese:
				return LanguageType.pt;
			case SystemLanguage.Russian:
				return LanguageType.ru;
			default:
				return LanguageType.en;
		}
	}
}
