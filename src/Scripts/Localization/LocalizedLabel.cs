/*
 * Treats a label's text as a localization key, replaces it with the translated string and
 * refreshes it on each language change while enabled. The key is read on Start, which runs after
 * the first OnEnable, so that first refresh does nothing.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class Localization
{
	public class LocalizedLabel : MonoBehaviour
	{
		[SerializeField] private TextMeshProUGUI _tmLabel = null;

		[SerializeField] private Text _uLabel = null;

		private string _cachedKey;

		private void Start()
		{
			CacheKey();
		}

		/// <summary>
		/// If both label types are present, the legacy Text's content becomes the key. Calling this
		/// again after localizing takes the translated text as the key.
		/// </summary>
		public void CacheKey()
		{
			if (_tmLabel == null)
			{
				_tmLabel = GetComponent<TextMeshProUGUI>();
			}

			if (_tmLabel != null)
			{
				_cachedKey = _tmLabel.text;
			}

			if (_uLabel == null)
			{
				_uLabel = GetComponent<Text>();
			}

			if (_uLabel != null)
			{
				_cachedKey = _uLabel.text;
			}

			Localize();
		}

		private void OnEnable()
		{
			GameLocalization.OnLocalizationChanged += OnLanguageChanged;
			OnLanguageChanged();
		}

		private void OnDisable()
		{
			GameLocalization.OnLocalizationChanged -= OnLanguageChanged;
		}

		private void OnLanguageChanged()
		{
			Localize();
		}

		public void Localize()
		{
			if (_cachedKey == null)
			{
				return;
			}

			var result = GameLocalization.Localize(_cachedKey);

			if (_tmLabel != null)
			{
				// Only the TMP label gets literal backslash-n turned into line breaks.
				result = result.Replace("\\n", "\n");
				_tmLabel.text = result;
			}

			if (_uLabel != null)
			{
				_uLabel.text = result;
			}
		}
	}
}
