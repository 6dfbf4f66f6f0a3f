/*
 * Shows one craft recipe slot as a toggle. SetModel stores a CraftElementModel, draws its icon,
 * toggle group and background, and sets its markers and icon transparency from the recipe state.
 * When the toggle turns on, it reports the item id to the owning CraftView through the model's
 * RootView.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

namespace SimpleUI.Craft
{
	public class CraftElement : MonoBehaviour
	{
		[SerializeField]
		private Image _background;

		[SerializeField]
		private Image _itemImage;

		[SerializeField]
		private Toggle _toggle;

		[SerializeField]
		private GameObject _infoMark;

		[SerializeField]
		private GameObject _lockMark;

		private CraftElementModel _model;

		private void Awake()
		{
			_toggle.onValueChanged.AddListener(OnToggleValueChange);
		}

		/// <summary>
		/// Turning a toggle off does nothing here. The newly selected slot sends the notification
		/// through its own handler.
		/// </summary>
		private void OnToggleValueChange(bool isOn)
		{
			if (isOn)
			{
				_model.RootView.NotifyOnSelect(_model.Item.Id);
				PlayGUISound();
			}
		}

		public void SetModel(CraftElementModel model)
		{
			_model = model;
			Draw();
		}

		private void Draw()
		{
			if (_model != null)
			{
				// Empty filler slots have no Item, so the icon is not loaded for them. Their alpha
				// is set to 0 instead.
				if (_model.RecipeState != CraftElementState.Empty)
				{
					_itemImage.sprite = _model.Item.LoadIcon();
				}
				// The group is assigned only when it differs, which avoids re-registering the
				// toggle with a group it already belongs to.
				if (!_model.ToggleGroup.Equals(_toggle.group))
				{
					_toggle.group = _model.ToggleGroup;
				}
				_background.sprite = _model.BackgroundSprite;
				SetupState();
			}
		}

		private void SetImageAlpha(float alpha)
		{
			Color color = _itemImage.color;
			color.a = alpha;
			_itemImage.color = color;
		}

		private void SetupState()
		{
			// Unavailable shows the lock marker and CanOpen shows the info marker. Opened is the
			// only state drawn fully opaque. Empty is transparent and is the only state the user
			// cannot toggle.
			switch (_model.RecipeState)
			{
			case CraftElementState.Unavailable:
				_infoMark.SetActive(value: false);
				_lockMark.SetActive(value: true);
				SetImageAlpha(0.5f);
				_toggle.interactable = true;
				break;
			case CraftElementState.CanOpen:
				_infoMark.SetActive(value: true);
				_lockMark.SetActive(value: false);
				SetImageAlpha(0.5f);
				_toggle.interactable = true;
				break;
			case CraftElementState.Opened:
				_infoMark.SetActive(value: false);
				_lockMark.SetActive(value: false);
				SetImageAlpha(1f);
				_toggle.interactable = true;
				break;
			case CraftElementState.Empty:
				_infoMark.SetActive(value: false);
				_lockMark.SetActive(value: false);
				SetImageAlpha(0f);
				_toggle.interactable = false;
				break;
			case CraftElementState.CantOpen:
				_infoMark.SetActive(value: false);
				_lockMark.SetActive(value: false);
				SetImageAlpha(0.5f);
				_toggle.interactable = true;
				break;
			}
		}

		private void PlayGUISound()
		{
			MasterAudio.PlaySound("GUI (1)", 1f, null, 0f);
		}
	}
}
