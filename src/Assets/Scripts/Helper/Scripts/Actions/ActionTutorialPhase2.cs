/*
 * Second tutorial step: it shows its helper message, waits for the first touch or click, then runs
 * a timer of up to five seconds before completing. Execute raises the helper canvas order and
 * starts WaitCoroutine on the HelperController singleton. WaitForInput sends a press event and
 * sends the release event on frames without input. CompleteAction then sends the end event,
 * notifies listeners and hides the message.
 */
using System;
using System.Collections;

using UnityEngine;

using Analytics;

using HelperSystem.Data;
using HelperSystem.Analytic;
using HelperSystem.Conditions;

namespace HelperSystem.Actions{
	
	public class ActionTutorialPhase2 : AbstractHelperAction
	{
		#region CONSTANTS

			private const float WAIT_TIME = 3.0f;

			private const int DEFAULT_CANVAS_ORDER = 10;

			private const string ANALYTIC_CATEGORY = "tutor";

			private const string ANALYTIC_ACTION_BEGIN = "onClick touchPad ";
			private const string ANALYTIC_ACTION_END = "onRelease touchPad ";

			private const string ANALYTIC_END_TIMER = "endTimerStep ";
		
		#endregion
		
		#region INITIALIZATION
		
			public ActionTutorialPhase2 (Action<HelperMessageType> callback)
			{
				OnCompleteAction = callback;

				_messageType = HelperMessageType.TutorialPhase2;
			}
		
		
			public override void Execute()
			{
				SingletonMonoBehaviour<HelperController>.Instance.UIController.SetCanvasOrder(DEFAULT_CANVAS_ORDER);
				SingletonMonoBehaviour<HelperController>.Instance.StartCoroutine(WaitCoroutine());
			}
		
		#endregion
		
		#region EVENT HELPERS
		
			private IEnumerator WaitCoroutine()
			{
                HelperMessageData data = GetData();
				SingletonMonoBehaviour<HelperController>.Instance.UIController.ShowMessage(data, false); 

				yield return WaitForInput();

				CompleteAction();
			}

			private IEnumerator WaitForInput()
			{
				while (!HasInput())
				{
					yield return null;
				}

				SendOneTimeAnalyticEvent(0, ANALYTIC_CATEGORY, ANALYTIC_ACTION_BEGIN + GetHelperMessageID().ToString(), string.Empty);

				float waitTime = 5.0f;
				while (waitTime > 0.0f)
				{
					waitTime -= Time.deltaTime;
					
					// On any frame where the left mouse button is not held, the remaining time is
					// cut to WAIT_TIME. For example, releasing 1 s after the press leaves 4 s,
					// which is capped to 3, so the step ends about 4 s after the press.
					if (!Input.GetMouseButton(0) || Input.touchCount < 0)
					{
						if (waitTime > WAIT_TIME)
						{
							waitTime = WAIT_TIME;
						}
					}

					// This is sent on every frame without input, always with index 1.
					if (!HasInput())
					{
						SendOneTimeAnalyticEvent(1, ANALYTIC_CATEGORY, ANALYTIC_ACTION_END + GetHelperMessageID().ToString(), string.Empty);
					}

					yield return null;
				}
				
			}

			private bool HasInput()
			{
				return Input.GetMouseButton(0) || Input.touchCount > 0;
			}

		#endregion
		
			private void CompleteAction()
			{
				SendOneTimeAnalyticEvent(2, ANALYTIC_CATEGORY, ANALYTIC_END_TIMER + GetHelperMessageID().ToString(), string.Empty);
				RaiseOnCompleteAction();

				SingletonMonoBehaviour<HelperController>.Instance.UIController.HideMessage();
			}
			
	}	

}
