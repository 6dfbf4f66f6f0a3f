/*
 * Turns helper events into analytics calls. The constructor subscribes to three events. A
 * completed condition tracks an "entry" event and records the time; a completed action stores its
 * message type; and hiding the helper view tracks a completion event for that stored type. The
 * category and action text depend on whether the type is in the tutorial list and on the button
 * name mapped to it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Analytics;

using HelperSystem.Data;

namespace HelperSystem.Analytic
{
	public class HelperAnalyticListener : AbstractListener
	{


		#region COMMON
			private const string CATEGORY_TUTORIAL = "tutor";
			private const string CATEGOTY_HELPER = "helper";

			private const string ACTION_PREFIX_ENTER = "entry";
			private const string ACTION_PREFIX_COMPLETE = "onClick";

			private const string COMPLETE_BUTTON_DEFAULT = "btn_Complete";
		#endregion

		#region TUTORIAL
			private const string COMPLETE_BUTTON_TUTORIAL_PHASE1 = "";
			private const string COMPLETE_BUTTON_TUTORIAL_PHASE2 = "";
			private const string COMPLETE_BUTTON_TUTORIAL_PHASE3 = "UseButton";
			private const string COMPLETE_BUTTON_TUTORIAL_PHASE4 = "EquipButton";
		#endregion
		

		#region FIELDS

			/// <summary>
			/// This is set each time an entry event is tracked.
			/// </summary>
			private DateTime _startTrackTime;

			/// <summary>
			/// It keeps the enum's default value until the first action completes.
			/// </summary>
			private HelperMessageType _lastMessage;

			/// <summary>
			/// Types in this list are tracked under "tutor" and get no "onClick" prefix; all other
			/// types go under "helper".
			/// </summary>
			private List<int> _tutorialPhases = new List<int>()
			{
				(int)HelperMessageType.TutorialPhase1,
				(int)HelperMessageType.TutorialPhase2,
				(int)HelperMessageType.TutorialPhase3,
				(int)HelperMessageType.HasItemToEquip
			};

			/// <summary>
			/// For these types, hiding the view tracks nothing.
			/// </summary>
			private List<int> _ignoredCompletePhases = new List<int>()
			{
				(int)HelperMessageType.TutorialPhase1,
				(int)HelperMessageType.TutorialPhase2
			};

		#endregion

        public HelperAnalyticListener () : base()
        {
            SingletonMonoBehaviour<HelperController>.Instance.OnCompleteAction += OnOnCompleteActionHandler;

            GameUI.Helper.HelperUIController.OnViewStateChanged += OnHelperViewStateChangedHandler;

            SingletonMonoBehaviour<HelperController>.Instance.OnCompleteCondition += OnOnCompleteConditionHandler;
        }

        private void OnHelperViewStateChangedHandler (bool state, GameObject view)
        {
            // Only the hide transition (state false) produces an event. It uses the type from the
            // most recently completed action, not the view that was passed in.
            if (!state)
            {
                TimeSpan time = DateTime.Now - _startTrackTime;
                string category = GetCategoryName(_lastMessage);
                string action = string.Format("{0} {1}", GetCompleteActionPrefix(_lastMessage), _lastMessage.ToString());
                if (_ignoredCompletePhases.Contains((int)_lastMessage))
                {
                    return;
                }
                TrackEvent(category, action, string.Empty, 1);
            }
        }

        private void OnOnCompleteConditionHandler (HelperMessageType messageType)
        {
            _startTrackTime = DateTime.Now;

            string category = GetCategoryName(messageType);
            // For example, a completed TutorialPhase3 condition tracks category "tutor" with
            // action "entry TutorialPhase3".
            string action = string.Format("{0} {1}", ACTION_PREFIX_ENTER, messageType.ToString());

            TrackEvent(category, action, string.Empty, 1);
        }

        private void OnOnCompleteActionHandler (HelperMessageType messageType)
        {
            _lastMessage = messageType;
        }

        private string GetCategoryName (HelperMessageType messageType)
        {
            if (_tutorialPhases.Contains((int)messageType))
            {
                return CATEGORY_TUTORIAL;
            }

            return CATEGOTY_HELPER;
        }

        /// <summary>
        /// Phases 1 to 4 each have their own button constant; every other type maps to
        /// "btn_Complete".
        /// </summary>
        private string GetCompleteButtonName (HelperMessageType messageType)
        {
            switch (messageType)
            {
                case HelperMessageType.TutorialPhase1: return COMPLETE_BUTTON_TUTORIAL_PHASE1;
                case HelperMessageType.TutorialPhase2: return COMPLETE_BUTTON_TUTORIAL_PHASE2;
                case HelperMessageType.TutorialPhase3: return COMPLETE_BUTTON_TUTORIAL_PHASE3;
                case HelperMessageType.TutorialPhase4: return COMPLETE_BUTTON_TUTORIAL_PHASE4;
            }

            return COMPLETE_BUTTON_DEFAULT;
        }

        private string GetCompleteActionPrefix (HelperMessageType messageType)
        {
            string prefix = string.Empty;

            // For example, a type outside the tutorial list gives "onClick btn_Complete".
            // TutorialPhase3 gives " UseButton" with a leading space, so its action reads "
            // UseButton TutorialPhase3". TutorialPhase4 is not in the list, so it gives "onClick
            // EquipButton".
            if (!_tutorialPhases.Contains((int)messageType))
            {
                prefix += ACTION_PREFIX_COMPLETE;
            }

            prefix += " " + GetCompleteButtonName(messageType);

            return prefix;
        }
        
	}
}
