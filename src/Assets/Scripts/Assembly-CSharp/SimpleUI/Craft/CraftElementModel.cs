/*
 * Holds the data a CraftElement draws: its item, state, toggle group, background and owning
 * CraftView.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SimpleUI.Craft
{
	public sealed class CraftElementModel
	{
		public ConcreteSharedLogic.src.Items.GameItem Item;

		public CraftElementState RecipeState;

		public ToggleGroup ToggleGroup;

		public Sprite BackgroundSprite;

		public CraftView RootView;
	}
}
