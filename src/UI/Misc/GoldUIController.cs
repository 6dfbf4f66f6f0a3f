/*
 * Shows the wallet's gold amount in a label and keeps it current while the component is enabled,
 * by subscribing to Wallet's change event.
 */
using SmartLocalization;
using UI;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace GameUI.Misc
{
	public class GoldUIView : MonoBehaviour
	{
		[SerializeField]
		private Text _label;
		#region Mono
		private void OnEnable()
		{
			Wallet.Instance.OnGoldChanged += OnGoldChangedHandler;
			// Refreshing right away covers any changes made while the label was disabled and not
			// subscribed.
			OnGoldChangedHandler();
		}

		private void OnDisable()
		{
			Wallet.Instance.OnGoldChanged -= OnGoldChangedHandler;
		}
		#endregion
		#region Callbacks
		private void OnGoldChangedHandler()
		{
			_label.text = Wallet.Instance.Gold.ToString();
		}


        #endregion
    }
}
