/*
 * Fishing tutorial step that completes when FishingSystem reports a finished swipe. The
 * constructor subscribes to the static OnTutorialCompleteSwipe event, and Execute only shows the
 * message and sets the canvas order. So the step can complete on a swipe raised any time after
 * construction, even before Execute.
 */
using System;

using Fishing;

using GameUI.Helper;
using GameUI.Gestures;

using HelperSystem.Data;
using HelperSystem.Analytic;
using HelperSystem.Conditions;

namespace HelperSystem.Actions
{
	namespace Fishing
	{
		
		public class ActionFishingSwipe : AbstractHelperAction
		{

			private const int DEFAULT_CANVAS_ORDER = 10;

		#region INITIALIZE

			public ActionFishingSwipe (Action<HelperMessageType> callback)
			{
				OnCompleteAction = callback;

				_messageType = HelperMessageType.FishingSwipe;

				FishingSystem.OnTutorialCompleteSwipe += FishingSystem_OnTutorialCompleteSwipe;
			}

		#endregion

		#region EVENT HELPERS

			private void FishingSystem_OnTutorialCompleteSwipe ()
			{
				// Unsubscribing first makes the handler run at most once per instance.
				FishingSystem.OnTutorialCompleteSwipe -= FishingSystem_OnTutorialCompleteSwipe;

				SingletonMonoBehaviour<HelperController>.Instance.UIController.HideMessage();
				RaiseOnCompleteAction();
			}

		#endregion

		#region OVERRIDES

			public override void Execute()
			{
				SingletonMonoBehaviour<HelperController>.Instance.UIController.ShowMessage(GetData(), false);
			SingletonMonoBehaviour<HelperController>.Instance.UIController.SetCanvasOrder(DEFAULT_CANVAS_ORDER);
			}

		#endregion

		}
	}
}
