/*
 * First tutorial step: it shows its helper message and completes once the player, after touching
 * or clicking, has moved far enough or seven seconds have passed. Execute records the player's
 * start position from the NewGameCutscene, raises the helper canvas order and starts WaitCoroutine
 * on the HelperController singleton. The coroutine shows the message, turns on the game canvas,
 * runs WaitForInput and then CompleteAction. Three analytic events mark the press, the release and
 * the end of the step.
 */
using System;
using System.Collections;

using UnityEngine;

using Cutscenes;

using Analytics;

using GameUI.Helper;
using GameUI.Gestures;

using HelperSystem.Data;
using HelperSystem.Analytic;
using HelperSystem.Conditions;

namespace HelperSystem.Actions{
	
	public class ActionTutorialPhase1 : AbstractHelperAction
	{

		#region CONSTANTS
			
			private const float WAIT_TIME = 3.0f;

			private const int DEFAULT_CANVAS_ORDER = 10;

			private const string ANALYTIC_CATEGORY = "tutor";

			private const string ANALYTIC_ACTION_BEGIN = "onClick joystic ";
			private const string ANALYTIC_ACTION_END = "onRelease joystic ";

			private const string ANALYTIC_END_TIMER = "endTimerStep ";

		#endregion

		#region FIELDS
			
			private Vector3 _initialPos;

			private NewGameCutscene _cutscene;

			/// <summary>
			/// This is compared against a squared distance, so the step ends after moving about
			/// 2.65 units; for example, moving 3 units gives 9, which is at least 7.
			/// </summary>
			private float _completeDistance = 7.0f;

		#endregion
		
		#region INITIALIZATION

			public ActionTutorialPhase1 (Action<HelperMessageType> callback)
			{
				OnCompleteAction = callback;

				_messageType = HelperMessageType.TutorialPhase1;
			}


			
			public override void Execute()
			{
				_cutscene = GameObject.FindObjectOfType<NewGameCutscene>();
				// Without a cutscene, _initialPos keeps its default and GetDeltaDistance returns
				// 0, so only the seven-second timer ends the step.
				if (_cutscene != null)
				{
					_initialPos = _cutscene.GetPlayerPosition();
				}

				SingletonMonoBehaviour<HelperController>.Instance.UIController.SetCanvasOrder(DEFAULT_CANVAS_ORDER);
				SingletonMonoBehaviour<HelperController>.Instance.StartCoroutine(WaitCoroutine());
			}
			
		#endregion
		
		#region EVENT HELPERS
			
			private IEnumerator WaitCoroutine()
			{
				HelperMessageData data = GetData();
				SingletonMonoBehaviour<HelperController>.Instance.UIController.ShowMessage(data, false); 

				InterfaceController.Instance.gameCanvas.SetActive(true);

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

				// The timer starts at the first press. Reaching the distance sets it to zero,
				// which ends the loop at the next check.
				float waitTime = 7.0f;
				while (waitTime > 0.0f)
				{
					waitTime -= Time.deltaTime;

					if (GetDeltaDistance() >= _completeDistance)
					{
						waitTime = 0.0f;
					}
					
					// This runs on every frame without input and passes the same index 1 each
					// time.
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

			private float GetDeltaDistance()
			{
				if (_cutscene == null)
				{
					return 0.0f;
				}

				return (_cutscene.GetPlayerPosition() - _initialPos).sqrMagnitude;
			}

		#endregion

			private void CompleteAction()
			{
				SendOneTimeAnalyticEvent(2, ANALYTIC_CATEGORY, ANALYTIC_END_TIMER + GetHelperMessageID().ToString(), string.Empty);

				// Listeners are notified before the message is hidden.
				RaiseOnCompleteAction();

				SingletonMonoBehaviour<HelperController>.Instance.UIController.HideMessage();
			}

	}
}
