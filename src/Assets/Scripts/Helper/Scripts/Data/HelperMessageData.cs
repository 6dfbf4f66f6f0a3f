/*
 * Serializable settings for one helper message: its type, screen position, typing speed,
 * localization key and hint, plus an optional highlight and gesture with their offsets and scale.
 * GetHelperMessageID satisfies IHelperUnit by returning MessageID.
 */
using System;

using UnityEngine;

using GameUI.Helper;
using GameUI.Gestures;

namespace HelperSystem.Data
{
    [Serializable]
	public class HelperMessageData : IHelperUnit
	{
		#region VARIABLES
			
			public HelperMessageType MessageID;

			public HelperUIPositionType PositionID;

			public float TypingSpeed;
			public string LocalizationKey;
			public string Hint;

			public bool IsHighlightActive;
			public Vector2 HighlightOffset;
			public Vector2 HighlightScale;

			public bool IsGestureActive;
			public GestureManager.GestureType Gesture;
			public Vector2 GestureOffset;

		#endregion

		#region HELPER METHODS
			
			public HelperMessageType GetHelperMessageID ()
			{
				return MessageID;
			}

		#endregion
		
	}
}
