/*
 * Availability checks for generic helper messages. Unless told to skip it, ConditionBasic requires
 * a completed tutorial. It then requires the named scene to be active, the given helper event to
 * have been received and the message not to be complete yet. ConditionNoInterface adds that the
 * game canvas is shown and the player canvas is not.
 */
using UnityEngine;

using Core;

using Player;

using HelperSystem.Containers;

namespace HelperSystem.Conditions
{
	public class ConditionBasic : AbstractHelperCondition
	{

		#region FIELDS
			
			private string _sceneName;
			private HelperEventType _eventType;
			private bool _checkTutorialForComplete;
		
		#endregion

		#region INITIALIZE
			
			public ConditionBasic (HelperMessageType message, string sceneName, HelperEventType eventType, bool checkTutorialForComplete = true)
			{
				_messageType = message;

				_sceneName = sceneName;
				_checkTutorialForComplete = checkTutorialForComplete;
				_eventType = eventType;
			}

		#endregion
		
		#region OVERRIDES
			
			public override bool IsAvailable ()
			{
				// When the flag is false this check is skipped, so the message can appear before
				// the tutorial ends.
				if (_checkTutorialForComplete && !SingletonMonoBehaviour<HelperController>.Instance.IsTutorialCompleted)
				{
					return false;
				}

				return SingletonMonoBehaviour<ScenesHelper>.Instance.IsSceneActive(_sceneName) &&
					   SingletonMonoBehaviour<HelperController>.Instance.EventListener.IsRecieved(_eventType) &&
					   !SingletonMonoBehaviour<HelperController>.Instance.IsComplete(GetHelperMessageID());
			}

		#endregion
	}

	public class ConditionNoInterface : ConditionBasic
	{

		#region INITIALIZE
			
			public ConditionNoInterface (HelperMessageType message, string sceneName, HelperEventType eventType, bool checkTutorialForComplete = true) : base (message, sceneName, eventType, checkTutorialForComplete) 
			{}

		#endregion
		
		#region OVERRIDES
			
			public override bool IsAvailable ()
			{
				// The null check comes before the canvas reads, and && stops there when no
				// InterfaceController exists.
				return base.IsAvailable () &&
						InterfaceController.Instance != null &&
						InterfaceController.Instance.gameCanvas.activeInHierarchy &&
						!InterfaceController.Instance.PlayerCanvas.activeInHierarchy;
			}

		#endregion
	}

}
