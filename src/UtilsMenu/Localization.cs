/*
 * Maps dotted keys such as Item.Axe to SmartLocalization text, falling back to an alternative
 * table or to the key when a value is missing. The chosen language lives in PlayerPrefs under
 * Language. Start loads en-GB, then applies the stored choice and syncs the dropdown. Switching
 * language retranslates the registered Text components in place.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Text;
using DevToDev;
using UnityEngine.SceneManagement;

[System.Serializable]
public partial class Localization : MonoBehaviour
{
	#region variables

	private const string DEFAULT_LANGUAGE_CODE = "en-GB";

	[SerializeField]
	private Font ru;

	[SerializeField]
	private Font en;

	public Text[] allTexts;
	public Transform transf;

	public bool getTexts;
	[SerializeField]
	private Dropdown dd;

	private static readonly List<string> _hieroglyphLanguages = new List<string> { "zh-CN", "ja-JP", "th-TH", "ko" };

	#endregion

	#region Events

	#region OnGetKeyFailed
	public static event OnFailedGetKeyDelegate OnGetKeyFailed;
	#endregion

	#region OnGetKeyEmpty
	public static event OnFailedGetKeyDelegate OnGetKeyEmpty;
	#endregion

	#endregion


	/// <summary>
	/// Unlike CurrentLocale, falls back to en-GB when nothing is stored.
	/// </summary>
	public static string GetCultureCode()
	{
		return PlayerPrefs.GetString("Language", DEFAULT_LANGUAGE_CODE);
	}

	void Awake()
	{
		SmartLocalization.LanguageManager.SetDontDestroyOnLoad();
	}

	[ExecuteInEditMode]
	void Start()
	{

		if(LanguageManager.Instance.IsCultureSupported(DEFAULT_LANGUAGE_CODE)) {
			LanguageManager.Instance.ChangeLanguage(DEFAULT_LANGUAGE_CODE);
		}

		if(PlayerPrefs.HasKey("Language")) {
			SetLocale(PlayerPrefs.GetString("Language"));
		}

		SetCurrentImage();
	}

	/// <summary>
	/// If several options match the loaded code, the last one wins.
	/// </summary>
	private void SetCurrentImage()
	{
		if(dd != null) {
			for(int i = 0; i < dd.options.Count; i++) {
				if(string.Equals(dd.options[i].text, LanguageManager.Instance.CurrentlyLoadedCulture.languageCode)) {
					dd.captionImage.sprite = dd.options[i].image;
					dd.value = i;
				}
			}
		}
	}

	#region tags

	public static string GetTutorialLane(string engName)
	{
		return GetValueWithinCategory("Tutorial.", engName);
	}

	public static string GetItemName(string engName)
	{
		return GetValueWithinCategory("Item.", engName);
	}

	public static string GetTip(string engName)
	{
		return GetValueWithinCategory("Tips.", engName);
	}

	public static string GetTabName(string engName)
	{
		return GetValueWithinCategory("Tab.", engName);
	}

	public static string GetFishingName(string engName)
	{
		return GetValueWithinCategory("Fishing.", engName);
	}

	public static string GetDescriptionLane(string engName)
	{
		return GetValueWithinCategory("Description.", engName);
	}

	/// <summary>
	/// Splits at the first dot: Item.Axe gives category Item and key .Axe, which recombine into the
	/// lookup key. With no dot, Substring throws, and the catch looks up the whole string,
	/// returning it unchanged if no text exists.
	/// </summary>
	public static string GetValueWithinCategory(string fullKey)
	{
		string value;
		try {
			var index = fullKey.IndexOf('.');
			var key = fullKey.Substring(index);
			var category = fullKey.Remove(index);
			value = GetValueWithinCategory(category, key);
		}
		catch {
			var newValue = LanguageManager.Instance.GetTextValue(fullKey);
			value = !string.IsNullOrEmpty(newValue) ? newValue : fullKey;
		}

		return value;
	}

	public static string GetValueWithinCategory(string category, string key)
	{
		if(!LanguageManager.HasInstance) {
			return key;
		}
		var keyIndex = category + key;
		var keys = LanguageManager.Instance.GetKeysWithinCategory(category);
		// Only an exact match counts: GetItemName(Axe) looks for Item.Axe and returns Axe if
		// absent.
		for(int i = 0; i != keys.Count; i++) {
			if(keys[i] != keyIndex) continue;
			var str = LanguageManager.Instance.GetTextValue(keys[i]);
			// An empty translation uses LocalizationInitializer's value for non-default languages,
			// then the key.
			if(string.IsNullOrEmpty(str)) {
				var lang = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
				var strAlt = string.Empty;
				if(lang != DEFAULT_LANGUAGE_CODE)
					LocalizationInitializer.GetValue(keyIndex, out strAlt);
				str = !string.IsNullOrEmpty(strAlt) ? strAlt : key;
			}
			return str;
		}
		return key;
	}

	#endregion

	public void SetLocale(Dropdown dropdown)
	{
		if(dropdown == null) {
			return;
		}
		string newLocale = dropdown.options[dropdown.value].text;
		SetLocale(newLocale);

		CustomEventParams eParams = new CustomEventParams();
		eParams.AddParam("selected language", newLocale);
		DevToDev.Analytics.CustomEvent("Language switch", eParams);
	}

	public static string CurrentLocale
	{
		get
		{
			return PlayerPrefs.GetString("Language");
		}
	}

	public void SetLocale(string locale)
	{
		PlayerPrefs.SetString("Language", locale);
		// Only keys under Menu. or Game., chosen by whether MainMenu is loaded, are retranslated.
		var lvlPath = SceneManager.GetSceneByName("MainMenu").isLoaded ? "Menu." : "Game.";
		var curFont = locale == "ru" ? ru : en;
		var curLocale = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
		if(locale != curLocale) {
			var keys = LanguageManager.Instance.GetKeysWithinCategory(lvlPath);
			for(int i = 0; i != keys.Count; i++) {
				var key = keys[i];
				var text = LanguageManager.Instance.GetTextValue(key);
				for(int j = 0; j != allTexts.Length; j++) {
					var t = allTexts[j];
					// A Text matches when it shows the key's current-language value. The new
					// language is loaded only for this lookup and then reverted, so later
					// comparisons still use the old one.
					if(t == null || t.text != text) continue;
					LanguageManager.Instance.ChangeLanguage(locale);
					var localTex = LanguageManager.Instance.GetTextValue(key);
					if(!string.IsNullOrEmpty(localTex)) {
						t.text = LanguageManager.Instance.GetTextValue(key);
					}
					t.font = curFont;
					LanguageManager.Instance.ChangeLanguage(curLocale);
				}
			}
		}
		// Loaded last, so the manager ends on the new locale.
		LanguageManager.Instance.ChangeLanguage(locale);
	}

	/// <summary>
	/// Checks the PlayerPrefs value, not the loaded culture.
	/// </summary>
	public static bool IsHieroglyphLanguageActive()
	{
		return _hieroglyphLanguages.Contains(CurrentLocale);
	}
}
