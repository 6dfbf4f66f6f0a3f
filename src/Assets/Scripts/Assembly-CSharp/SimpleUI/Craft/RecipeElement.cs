/*
 * Draws one ingredient of a recipe: its icon, and a count as owned/needed in which the owned part
 * turns to the error colour when it is short. A null model hides the label and the icon. A
 * non-null model also adds a HintTouchHandler set up for that item.
 */
using ConcreteSharedLogic.src.Items;
using SimpleUI.HintShower;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SimpleUI.Craft
{
	public class RecipeElement : MonoBehaviour
	{
		[SerializeField]
		private Image _itemImage;

		[SerializeField]
		private TextMeshProUGUI _countLabel;

		[SerializeField]
		private Color _defaultColor;

		[SerializeField]
		private Color _errorColor;

		private RecipeElementModel _model;

		public void SetModel(RecipeElementModel model)
		{
			_model = model;
			Draw();
		}

		private void Draw()
		{
			_countLabel.gameObject.SetActive(_model != null);
			_itemImage.gameObject.SetActive(_model != null);
			if (_model != null)
			{
				base.gameObject.AddComponent<HintTouchHandler>().Setup(_model.Item);
				// Example: owning 3 of 5 needed shows "3" in the error colour and "/5" in the
				// default colour. Owning 5 or more shows both parts in the default colour.
				Color color = ((_model.OwnedCount >= _model.NeededCount) ? _defaultColor : _errorColor);
				_countLabel.text = $"<color=#{ColorUtility.ToHtmlStringRGBA(color)}>{_model.OwnedCount}<color=#{ColorUtility.ToHtmlStringRGBA(_defaultColor)}>/{_model.NeededCount}";
				_itemImage.sprite = _model.Item.LoadIcon();
			}
		}
	}
}
