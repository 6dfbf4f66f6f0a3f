/*
 * Fills one build-option entry: it sets the main icon, then adds a resource row for each resource
 * with that resource's icon and amount. GetToggle exposes the entry's toggle so other code can
 * react to it being selected.
 */
using System.Collections.Generic;
using ConcreteSharedLogic.src.Items;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SimpleUI
{
	public class BuildUnitUI : MonoBehaviour
	{
		[SerializeField]
		private Image _mainIcon;

		[SerializeField]
		private GameObject _resWindow;

		[SerializeField]
		private Toggle _toggle;

		public void Init(Sprite mainIcon, Dictionary<string, int> resources)
		{
			_mainIcon.sprite = mainIcon;
			foreach (KeyValuePair<string, int> resource in resources)
			{
				// The inactive template row is cloned under its own parent, so the rows appear
				// beside it, and each clone is activated. Calling Init again adds more rows and
				// leaves the old ones in place.
				GameObject resWindow = Object.Instantiate(_resWindow, _resWindow.transform.parent, false);
				resWindow.SetActive(true);
				resWindow.GetComponentInChildren<Image>().sprite = Definitions.Get<GameItem>(resource.Key).LoadIcon();
				resWindow.GetComponentInChildren<TextMeshProUGUI>().text = IntToStringCacher.GetString(resource.Value);
			}
		}

		public Toggle GetToggle()
		{
			return _toggle;
		}
	}
}
