/*
 * Waits for a Player-tagged object with a FirstPersonControl. When the Sit button is released, it
 * switches the player from Run to Crouch, or from Walk or Crouch to Run. Each frame it shows _sit
 * while running and _stand otherwise.
 */
using System.Collections;
using Core.Character.FirstPersonHands;
using CustomInput;
using UnityEngine;

public class SitStandButton : MonoBehaviour
{
	[SerializeField] private GameObject _sit;
	[SerializeField] private GameObject _stand;

	private FirstPersonControl _firstPersonControl;
	
	private IEnumerator FindPlayer()
	{
		// The loop yields before each search, so the lookup repeats once per frame and ends as
		// soon as the component is found.
		while (_firstPersonControl == null)
		{
			yield return null;
			var playerObj = GameObject.FindGameObjectWithTag("Player");
			if(playerObj != null)
				_firstPersonControl = playerObj.GetComponent<FirstPersonControl>();
		}
	}

	private void OnEnable()
	{
		// Disabling the object stops its coroutines, so enabling it again restarts the search if
		// the player has not been found yet.
		if(_firstPersonControl == null)
			StartCoroutine(FindPlayer());
	}

	private void Update()
	{
		// Input and icons are ignored until the player is found.
		if(_firstPersonControl == null) return;
		
		if (CustomButton.AllButtons1["Sit"].GetButtonUp())
		{
			switch (_firstPersonControl.CurrentMoveStyle)
			{
				case FirstPersonControl.MoveStyle.Walk:
				case FirstPersonControl.MoveStyle.Crouch:
					_firstPersonControl.SetMoveStyle(FirstPersonControl.MoveStyle.Run);
					break;
				case FirstPersonControl.MoveStyle.Run:
					_firstPersonControl.SetMoveStyle(FirstPersonControl.MoveStyle.Crouch);
					break;
			}
		}

		// The visible icon is the action a press would perform: _sit while running, since a press
		// then switches to Crouch.
		switch (_firstPersonControl.CurrentMoveStyle)
		{
			case FirstPersonControl.MoveStyle.Walk:
			case FirstPersonControl.MoveStyle.Crouch:
				_sit.SetActive(false);
				_stand.SetActive(true);
				break;
			case FirstPersonControl.MoveStyle.Run:
				_sit.SetActive(true);
				_stand.SetActive(false);
				break;
		}
	}
}
