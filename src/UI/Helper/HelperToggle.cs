/*
 * Binds a settings Toggle to the global hint on/off state. Each time it is enabled it reads the
 * state from HelperController and refreshes the toggle sprite. Each click sends a DevToDev
 * analytics event and then writes the new state back.
 */
using DevToDev;
using SmartLocalization;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.Helper
{
	public class HelperToggle : MonoBehaviour
	{
		[SerializeField]
		private Toggle _toggle;
		[SerializeField]
		private ToggleSpriteSwap _toggleSwap;
		private void OnEnable()
		{
			_toggle.isOn = HelperSystem.HelperController.Instance.IsHelperEnabled;
            _toggleSwap.SetSprite(_toggle);
		}
		/// <summary>
		/// The toggle's isOn already holds the new value when this runs, so the analytics event and
		/// the stored state both use the value after the click.
		/// </summary>
		public void OnToggleClick()
		{
            CustomEventParams eventParams = new CustomEventParams();
            eventParams.AddParam("state", _toggle.isOn ? "on" : "off");
            DevToDev.Analytics.CustomEvent("Hints settings change", eventParams);

			HelperSystem.HelperController.Instance.SetHelperState(_toggle.isOn);
		}

	}
}
