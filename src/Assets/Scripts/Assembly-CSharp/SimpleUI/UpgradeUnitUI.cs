/*
 * Fills an upgrade panel from a BuildItem, or blanks it when given null. Pressing its button
 * upgrades the currently selected building.
 */
using System.Text;
using ConcreteSharedLogic.src.Items;
using Core.Interactions;
using Core.Interactions.Concrete;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SimpleUI
{
	public class UpgradeUnitUI : MonoBehaviour
	{
		[SerializeField]
		private Image _icon;

		[SerializeField]
		private TextMeshProUGUI _resourcesLabel;

		[SerializeField]
		private GameObject _upgradeButton;

		public void Init(BuildItem item)
		{
			// A null item hides the button and makes the icon fully transparent instead of leaving
			// an old sprite showing.
			_upgradeButton.SetActive(item != null);
			_icon.sprite = item != null ? item.LoadIcon() : null;
			_icon.color = item != null ? Color.white : Color.clear;

			var text = new StringBuilder();
			if (item != null)
			{
				foreach (var pair in item.Resources)
				{
					// One line per resource, its localized name then the count, e.g. "name x3".
					text.Append(GameLocalization.Localize(pair.Key)).Append(" x").Append(pair.Value).Append('\n');
				}
			}
			_resourcesLabel.text = text.ToString();
		}

		// The upgrade button's call: the building chosen goes up a level for its cost.
		public void Upgrade()
		{
			// Acts only when the current selection is a building; any other selection is ignored.
			var building = AbstractInteraction.CurrentSelected as BuildInteraction;
			if (building != null)
			{
				building.Upgrade();
			}
		}
	}
}
