/*
 * Makes the underwater hint available when its scene is active, the tutorial is completed, the
 * hint is not yet completed and GameWater.IsUnderWater is true. && checks these in that order and
 * stops at the first false.
 */
using UnityEngine;

using Core;

using Player;

namespace HelperSystem.Conditions
{
	public class ConditionPlayerUnderwater : AbstractHelperCondition
	{

		#region FIELDS
			
			string _sceneName;

		#endregion

		#region INITIALIZE
			
			public ConditionPlayerUnderwater (string sceneName)
			{
				_sceneName = sceneName;
				_messageType = HelperMessageType.PlayerUnderwater;
			}

		#endregion

		#region EVENT HELPERS

			public override bool IsAvailable ()
			{
				return SingletonMonoBehaviour<ScenesHelper>.Instance.IsSceneActive(_sceneName) &&
					   SingletonMonoBehaviour<HelperController>.Instance.IsTutorialCompleted &&
					   !SingletonMonoBehaviour<HelperController>.Instance.IsComplete(GetHelperMessageID()) &&
					   GameWater.IsUnderWater;
			}
			
		#endregion
	}

}
