/*
 * Keeps at most one tutorial gesture hint under this transform. CreateGesture destroys the current
 * hint, creates the prefab chosen by type and places it at a local position. IsGestureOnScene
 * reports whether a hint object still exists.
 */
using UnityEngine;

namespace Tutorial
{
	public class GestureManager : MonoBehaviour
	{
		public enum GestureType
		{
			Swipe = 0,
			Move = 1,
			Button = 2
		}

		[SerializeField] private GameObject _swipeGesturePref;
		[SerializeField] private GameObject _moveGesturePref;
		[SerializeField] private GameObject _buttonGesturePref;

		private GameObject _actualGesture;

		public void CreateGesture( GestureType type, Vector3 localPosition )
		{
			// Clearing first means a new gesture always replaces the old one.
			DeleteGesture();
			
			switch( type )
			{
				case GestureType.Swipe:
					_actualGesture = Instantiate( _swipeGesturePref );
					break;

				case GestureType.Move:
					_actualGesture = Instantiate( _moveGesturePref );
					break;

				case GestureType.Button:
					_actualGesture = Instantiate( _buttonGesturePref );
					break;
			}

			// The position is set as local after parenting, so the spot is relative to this
			// transform.
			_actualGesture.transform.SetParent( transform );
			_actualGesture.transform.localPosition = localPosition;
		}

		public void DeleteGesture()
		{
			if( _actualGesture != null )
			{
				// Unity destroys the object at the end of the frame, so IsGestureOnScene still
				// returns true for the rest of that frame.
				Destroy( _actualGesture );
			}
		}

		public bool IsGestureOnScene()
		{
			return _actualGesture != null;
		}
	}	
}
