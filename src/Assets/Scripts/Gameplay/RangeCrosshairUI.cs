/*
 * Animates a crosshair made of several image parts. LockAim sets the flag that lets Update run
 * each frame. Update moves each part toward its FinalPos and tints it with _lockedColor, using an
 * alpha taken from the last CanHit value. UnLockAim clears the flag and snaps every part back to
 * StartPos, _normalColor and an unrotated transform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[Serializable]
class CrosshairPart
{
	public string Name;
	public RectTransform CrosshairPartTransform;
	public Image CrosshairImage;
	public Vector2 StartPos;
	public Vector2 FinalPos;
}

public class RangeCrosshairUI : MonoBehaviour
{
	[SerializeField] Color _normalColor;
	[SerializeField] Color _lockedColor;
	[SerializeField] List<CrosshairPart> _crossHairParts;

	bool _isCanHit;
	bool _isLocked;

	public void LockAim()
	{
		// Calling LockAim while already locked changes nothing.
		if (_isLocked)
		{
			return;
		}

		_isLocked = true;
	}

	public void CanHit(bool isCanHit)
	{
		_isCanHit = isCanHit;
	}

	void Update()
	{
		if (!_isLocked)
		{
			return;
		}

		foreach (CrosshairPart crosshairPart in _crossHairParts)
		{
			// Because t is deltaTime times 10, at 60 fps each frame closes about a sixth of the
			// remaining gap, so parts ease in rather than arriving at a fixed time.
			crosshairPart.CrosshairPartTransform.anchoredPosition = 
					Vector2.Lerp( crosshairPart.CrosshairPartTransform.anchoredPosition, crosshairPart.FinalPos, Time.deltaTime * 10.0f );
			
			crosshairPart.CrosshairImage.color = 
					Color.Lerp( crosshairPart.CrosshairImage.color, _lockedColor, Time.deltaTime * 2.0f );
			
			crosshairPart.CrosshairImage.color = new Color( _lockedColor.r, _lockedColor.g, _lockedColor.b, _isCanHit ? 1.0f : 0.5f);
		}
		transform.rotation *= Quaternion.Euler( transform.forward );
	}

	/// <summary>
	/// Resets are immediate, so a later LockAim animates again from StartPos.
	/// </summary>
	public void UnLockAim()
	{
		_isLocked = false;

		foreach (CrosshairPart crosshairPart in _crossHairParts)
		{
			crosshairPart.CrosshairPartTransform.anchoredPosition = crosshairPart.StartPos;
			crosshairPart.CrosshairImage.color = _normalColor;
		}

		transform.rotation = Quaternion.identity;
	}
}
