/*
 * Makes the third tutorial message available when GameScene or NewGameCutscene is active, this
 * message is not yet completed and the TutorialPhase3 helper event has been received. It does not
 * check whether any earlier phase is complete.
 */
using Core;

using Photon;

using HelperSystem.Containers;

namespace HelperSystem.Conditions
{
	public class ConditionTutorialPhase3 : AbstractHelperCondition
	{
		#region CONSNTANTS

			private const string GAME_SCENE_NAME = "GameScene";
			
			private const string CUTSCENE_TEMP = "NewGameCutscene";

		#endregion

		#region INITIALIZE

			public ConditionTutorialPhase3 ()
			{
				_messageType = HelperMessageType.TutorialPhase3;
			}

		#endregion
		
		#region OVERRIDES
			
			public override bool IsAvailable ()
			{
				return (SingletonMonoBehaviour<ScenesHelper>.Instance.IsSceneActive(GAME_SCENE_NAME) || SingletonMonoBehaviour<ScenesHelper>.Instance.IsSceneActive(CUTSCENE_TEMP)) &&
                        !SingletonMonoBehaviour<HelperController>.Instance.IsComplete(GetHelperMessageID()) &&
                       SingletonMonoBehaviour<HelperController>.Instance.EventListener.IsRecieved(HelperEventType.TutorialPhase3);
			}

		#endregion
	}
}
