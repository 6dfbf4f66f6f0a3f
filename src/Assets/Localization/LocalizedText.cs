/*
 * Shows a localized string on a UI Text label, looked up by category and key. The text is
 * refreshed at Start, on each OnEnable, and whenever LanguageManager reports a language change.
 * Before each refresh, SetData selects optional per-language settings, currently a font, by
 * matching against the loaded culture code. The update can be skipped when the value is empty or
 * equal to the key; otherwise subscribers of _localizeEvent receive the label afterward. SetText
 * is virtual so subclasses can transform the text.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SmartLocalization;
using System.Linq;

namespace LocalizationHelpers
{
	public class LocalizedText : MonoBehaviour
	{
		[Serializable]
        internal class LocalizationData
        {
            [Header("main")]
            public string LanguageCode;
            [Header("optional")]
            public Font LocalizationFont;
        }

		[SerializeField]
		private LocalizeTextComponentEvent _localizeEvent = null;
		[SerializeField]
		[Tooltip("There can be special options for custom languages")]
        private LocalizationData[] _localizationData;
        [SerializeField]
        private string _localizationKey;
        /// <summary>
        /// This is set by SetData. It keeps its previous value when _localizationData is null or
        /// empty, because SetData returns early in that case.
        /// </summary>
        private LocalizationData _currentData;
		[SerializeField]
		private Text _label = null;
		[SerializeField]
		[Tooltip("don't override text if key == localization result")]
		private bool _dontOverrideIfKeyIsResult = false;
        [SerializeField]
        private string _localizationCategory = "Default.";
        [SerializeField]
        private bool _ignoreEmptyValue = true;
        

        /// <summary>
        /// This editor context-menu action takes the Text on the same object, uses its current text
        /// as the key, and resets the category.
        /// </summary>
        [ContextMenu("Init")]
        private void Init()
        {
            _label = GetComponent<Text>();
            if (_label)
            {
                _localizationKey = _label.text;
            }
            _localizationCategory = "Default.";
        }

        private void Start()
		{
			SetLocalization();
		}

		/// <summary>
		/// On the first activation, OnEnable runs before Start, so the text is set twice. The
		/// subscription made here is removed in OnDisable.
		/// </summary>
		private void OnEnable()
		{
			SetLocalization();
			LanguageManager.Instance.OnChangeLanguage += OnLocalizationChangedHandler;
		}

		private void OnDisable()
		{
			if (LanguageManager.HasInstance)
			{
				LanguageManager.Instance.OnChangeLanguage -= OnLocalizationChangedHandler;
			}
		}

		private void SetLocalization()
		{
            SetData();

            string text = Localization.GetValueWithinCategory(_localizationCategory, _localizationKey);
            // When _ignoreEmptyValue is set, a null or empty result leaves both the label text and
            // the font untouched, and no event is raised.
            if (_ignoreEmptyValue && string.IsNullOrEmpty(text))
            {
                return;
            }

            // The font is applied before the key comparison below, so a result equal to the key
            // still switches the font.
            if (_currentData != null && _currentData.LocalizationFont != null)
            {
                _label.font = _currentData.LocalizationFont;
            }

            if (_dontOverrideIfKeyIsResult && text == _localizationKey)
            {
                return;
            }
            
            SetText(text);
            // The event is raised only after the text has actually been set.
            RaiseOnLocalize(_label);
        }

        protected virtual void SetText(string text)
        {
            _label.text = text;
        }

        private void SetData()
        {
            if (_localizationData == null || _localizationData.Length == 0)
            {
                return;
            }

            var currentLangCode = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
            // The match uses a substring test, so an entry "en" matches the culture code "en-GB".
            // The first matching entry in array order wins, and if nothing matches, _currentData
            // becomes null.
            _currentData = _localizationData.FirstOrDefault(data => currentLangCode.Contains(data.LanguageCode));
        }

        private void OnLocalizationChangedHandler(LanguageManager manager)
        {
            SetLocalization();
        }

		private void RaiseOnLocalize(Text label)
		{
			if (_localizeEvent != null)
			{
				_localizeEvent.Invoke(label);
			}
		}
	}

	[Serializable]
	public class LocalizeTextComponentEvent : UnityEvent<Text> { }
}
