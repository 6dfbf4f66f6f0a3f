/*
 * Places one world object's icon on a minimap relative to a reference unit. CreateRectTrans builds
 * the icon Image, and optionally a pointer child, under a UI parent and sets the radius within
 * which the icon shows. SetTrans supplies the tracked Transform. SetRectTrans is called repeatedly
 * with the reference unit: it shows or hides the icon, rotates the XZ offset by the reference
 * unit's yaw, then scales and offsets it. With a pointer, the icon is clamped to the show radius
 * and the pointer fades in farther out.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace MiniMap
{
	[Serializable]
	public class MiniMapUnit
	{
		[SerializeField] private Vector2 _size = Vector2.one * 50;
		[SerializeField] private Vector2 _pointerSize = Vector2.one * 50;
		/// <summary>
		/// When true the icon stays unrotated; otherwise it turns by the yaw difference to the
		/// reference unit.
		/// </summary>
		[SerializeField] public bool _isLockRotation;


		[SerializeField] public Sprite _sprite;
		[SerializeField] private bool _drawPointer;
		[SerializeField] private Sprite _pointerSprite;
		
		private Transform _unitTrans;
		private Vector2 _newPos;
		private Vector2 _deltaPos;
		private Vector3 _oldPos;
		private RectTransform _rectTrans;
		private float _showSqrtRadius;
		private float _showRadius;
		private Image _image;

		private Image _pointerImage;
		private RectTransform _pointerTrans;
		private Color _pointerColor;
		private float _pointerColorAlpha;
		private Vector2 _oldPointerPos;
		private float _pointerSqrtRadius;
		private float _pointerRadius;

		/// <summary>
		/// Squared 3D distance to the reference unit, from the last SetRectTrans call that got past
		/// its null checks.
		/// </summary>
		public float SqrMagnitude; 

		public void CreateRectTrans(Transform parent, Material mat, Vector2 center, float size)
		{
			if (_sprite == null)
			{
				// Falls back to the icon of the first ToolsGameItem definition when no sprite is
				// assigned.
				_sprite = ConcreteSharedLogic.src.Items.Definitions.GetAll<ConcreteSharedLogic.src.Items.ToolsGameItem>()[0].LoadIcon();
			}
			var go = new GameObject(String.Empty);
			_rectTrans = go.AddComponent<RectTransform>();
			_rectTrans.SetParent(parent);
			_rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _size.x * MiniMapMain.Instance.ScaleFactor);
			_rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _size.y * MiniMapMain.Instance.ScaleFactor);
			_image = _rectTrans.gameObject.AddComponent<Image>();
			_image.sprite = _sprite;
			_image.material = mat;
			_image.raycastTarget = false;

			// Shader values are fractions of size: with size 100 the material gets _Radius 70 and
			// _ToAlphaLength 30.
			mat.SetFloat("_Radius", size*0.7f);
			mat.SetFloat("_ToAlphaLength", size*0.3f);
			mat.SetVector("_CenterPos", center);
			_image.preserveAspect = true;
			// SqrRadiusToShow plus the icon's diagonal is compared with a squared distance in
			// SetRectTrans; its square root is the clamp length used when a pointer is drawn.
			_showSqrtRadius = MiniMapMain.Instance.SqrRadiusToShow + Mathf.Sqrt(_rectTrans.sizeDelta.x * _rectTrans.sizeDelta.x + _rectTrans.sizeDelta.y * _rectTrans.sizeDelta.y);
			_showRadius = Mathf.Sqrt(_showSqrtRadius);

			if (_drawPointer)
			{
				GameObject pointerGo = new GameObject("pointer");
				RectTransform pointerTr = pointerGo.AddComponent<RectTransform>();
				pointerTr.SetParent(_rectTrans);
				Image pointerIm = pointerGo.AddComponent<Image>();
				pointerIm.raycastTarget = false;
				pointerIm.sprite = _pointerSprite;
				_pointerImage = pointerIm;
				_pointerTrans = pointerTr;
				_pointerTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _pointerSize.x * MiniMapMain.Instance.ScaleFactor);
				_pointerTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _pointerSize.y * MiniMapMain.Instance.ScaleFactor);
				_pointerColor = Color.white;
				_pointerColor.a = 0;
				// The pointer starts hidden and fully transparent; SetRectTrans switches it on the
				// first time the unit falls outside the show radius.
				_pointerImage.enabled = false;
				_pointerImage.preserveAspect = true;


				_pointerSqrtRadius = MiniMapMain.Instance.SqrRadiusToShow + Mathf.Sqrt(_pointerTrans.sizeDelta.x * _pointerTrans.sizeDelta.x + _pointerTrans.sizeDelta.y * _pointerTrans.sizeDelta.y);
				_pointerRadius = Mathf.Sqrt(_pointerSqrtRadius);
			}
		}

		/// <summary>
		/// Must be called before SetRectTrans, which does nothing while the tracked Transform is
		/// unset.
		/// </summary>
		public void SetTrans(Transform trans)
		{
			_unitTrans = trans;
		}

		public void DeleteRectTrans()
		{
			if (_rectTrans != null)
			{
				Object.Destroy(_rectTrans.gameObject);
			}
		}

		public void SetRectTrans(MiniMapUnit originUnit, Vector2 offsetPos, float scale)
		{
			if (originUnit == null || originUnit._unitTrans == null || _unitTrans == null || _rectTrans == null)
			{
				return;
			}

			SqrMagnitude = (originUnit._unitTrans.position - _unitTrans.position).sqrMagnitude;
			// Outside the show radius the icon is hidden, and the rest still runs only if a
			// pointer is drawn.
			bool isShow = SqrMagnitude <= _showSqrtRadius;

			if (_image != null)
			{
				_image.enabled = isShow;
			}

			if (!isShow && !_drawPointer)
			{
				return;
			}

			// Rotating the XZ offset by the reference unit's yaw makes the map turn with it: at
			// yaw 90 degrees an offset of (1, 0) becomes (0, 1).
			float rad = originUnit._unitTrans.eulerAngles.y * Mathf.Deg2Rad;

			Vector2 vecTo = new Vector2(_unitTrans.position.x, _unitTrans.position.z);
			Vector2 vecFrom = new Vector2(originUnit._unitTrans.position.x, originUnit._unitTrans.position.z);
			_deltaPos = vecTo - vecFrom;

			
			if (_drawPointer)
			{
				// Keeps a distant icon on the edge of the show circle instead of letting it leave
				// the map.
				_deltaPos = Vector2.ClampMagnitude(_deltaPos, _showRadius);
			}

			_newPos.x = _deltaPos.x * Mathf.Cos(rad) - _deltaPos.y * Mathf.Sin(rad);
			_newPos.y = _deltaPos.y * Mathf.Cos(rad) + _deltaPos.x * Mathf.Sin(rad);

			_newPos *= scale;

			_rectTrans.localPosition = _newPos + offsetPos;

			if (_isLockRotation)
			{
				_rectTrans.localEulerAngles = Vector3.zero;
			}
			else
			{
				_rectTrans.localEulerAngles = Mathf.DeltaAngle(_unitTrans.eulerAngles.y, originUnit._unitTrans.eulerAngles.y) * Vector3.forward;
			}

			if (_drawPointer)
			{
				if (_pointerImage.enabled)
				{
					Vector2 anchored = _rectTrans.anchoredPosition;
					Vector2 normalized = anchored.normalized;
					float magnitude = anchored.magnitude;

					// Shifts the pointer along the icon's direction by the gap between the icon's
					// distance and scale * _pointerRadius, undoing the icon's rotation so the
					// shift is in the parent's frame.
					Vector2 pointerPosition = normalized * (scale * _pointerRadius - magnitude);

					_pointerTrans.anchoredPosition = Quaternion.Inverse(_rectTrans.localRotation) * pointerPosition;
				}

				// Mathf.Lerp clamps its parameter, so alpha is 0 up to _pointerSqrtRadius and 1
				// from 1.5 times it: with 100 there, a squared distance of 125 gives 0.5.
				_pointerColor.a = Mathf.Lerp(0, 1, (SqrMagnitude - _pointerSqrtRadius) / (_pointerSqrtRadius * 0.5f));

				if (!isShow)
				{
					// Once on, the pointer is only faded by alpha here; UnenablePointer switches
					// it off.
					_pointerImage.enabled = true;
				}

				_pointerImage.color = _pointerColor;
				
				if (_pointerImage.enabled)
				{
					// Points the pointer outward along the icon's direction, minus the icon's own
					// rotation because the pointer is its child.
					_pointerTrans.localEulerAngles = Vector3.forward 
					                                 * Vector2.SignedAngle(Vector2.up, _rectTrans.anchoredPosition) 
					                                 - _rectTrans.localEulerAngles;
				}
			}
		}

		/// <summary>
		/// Also clears _drawPointer, so later SetRectTrans calls skip pointer work and stop
		/// clamping; does nothing if no pointer was created.
		/// </summary>
		public void UnenablePointer()
		{
			if (_pointerImage)
			{
				_pointerImage.enabled = false;
				_drawPointer = false; 
			}
		}
	}
}
