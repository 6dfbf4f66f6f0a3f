/*
 * Third tutorial step: it shows its helper message and completes when UserControl raises onUse.
 * Execute clears the flag, raises the helper canvas order and starts WaitCoroutine on the
 * HelperController singleton. The coroutine subscribes to onUse, shows the message, waits for the
 * flag, then notifies listeners and hides the message.
 */
using System;
using System.Collections;

using UnityEngine;

using GameUI.Helper;
using GameUI.Gestures;

using HelperSystem.Data;

using Photon;
using Cutscenes;

namespace HelperSystem.Actions
{
	public class ActionTutorialPhase3 : AbstractHelperAction
	{

		#region CONSTANTS
		
			private const float WAIT_TIME = 3.0f;

			private const int DEFAULT_CANVAS_ORDER = 10;

		#endregion
		
		#region FIELDS
			
			private bool _isUseClicked;
		
		#endregion
			
		#region INITIALIZATION

			public ActionTutorialPhase3 (Action<HelperMessageType> callback)
			{
				OnCompleteAction = callback;

				_messageType = HelperMessageType.TutorialPhase3;
			}


			
			public override void Execute()
			{
				_isUseClicked = false;

				SingletonMonoBehaviour<HelperController>.Instance.UIController.SetCanvasOrder(DEFAULT_CANVAS_ORDER);
				SingletonMonoBehaviour<HelperController>.Instance.StartCoroutine(WaitCoroutine());
			}
		
		#endregion
		
		#region EVENT HELPERS

			private IEnumerator WaitCoroutine()
			{
				// StartCoroutine runs this code up to the first yield at once, so the handler is
				// subscribed before Execute returns.
				UserControl.onUse += OnUseCallback;
				
				HelperMessageData data = GetData();
				SingletonMonoBehaviour<HelperController>.Instance.UIController.ShowMessage(data, false); 

				yield return new WaitUntil(() =>
                {
                    return _isUseClicked;
                });

				RaiseOnCompleteAction();

				SingletonMonoBehaviour<HelperController>.Instance.UIController.HideMessage();
			}

			private void OnUseCallback()
			{
				// The handler removes itself, so a second use press does nothing here.
				UserControl.onUse -= OnUseCallback;
				_isUseClicked = true;
			}

		#endregion
			
	}
}
