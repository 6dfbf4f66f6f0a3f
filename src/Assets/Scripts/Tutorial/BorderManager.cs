/*
 * Holds border objects and spawn points for each tutorial step, both set in the inspector.
 * SetupBorders hides every border and then shows those whose step matches. GetSpawnPoint returns
 * the spawn point of the first unit with that step, or null when none match.
 */
using System;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using UnityEngine;

namespace Tutorial
{
	public class BorderManager : MonoBehaviour
	{
		[Serializable]
		class BorderUnit
		{
			public TutorialStep Step;
			[SerializeField] GameObject _borderObj;
			[SerializeField] Transform _spawnPoint;

			public void ActivateBorders( bool activate )
			{
				// A unit without a border object is allowed and is simply skipped.
				if( _borderObj != null )
				{
					_borderObj.SetActive( activate );
				}
			}

			public Transform GetSpawnPoint()
			{
				return _spawnPoint;
			}
		}

		[SerializeField] BorderUnit[] _borderUnits;

		public void SetupBorders( TutorialStep step )
		{
			DisableAllBorders();

			// After the Completed step, every border stays hidden.
			if( step == TutorialStep.Completed )
			{
				return;
			}
			
			for (int i = 0; i < _borderUnits.Length; i++)
			{
				BorderUnit borderUnit = _borderUnits[i];
				// Several units may share a step, and all of them are shown.
				if (borderUnit.Step == step)
				{
					borderUnit.ActivateBorders(true);
				}
			}
		}

		public Transform GetSpawnPoint( TutorialStep step )
		{
			for (int i = 0; i < _borderUnits.Length; i++)
			{
				BorderUnit borderUnit = _borderUnits[i];
				if (borderUnit.Step == step)
				{
					// Only the first matching unit counts; later units with the same step are
					// never used for spawning.
					return borderUnit.GetSpawnPoint();
				}
			}

			return null;
		}

		void DisableAllBorders()
		{
			for(int i = 0; i < _borderUnits.Length; i++)
			{
				_borderUnits[i].ActivateBorders(false);
			}
		}
	}
}
