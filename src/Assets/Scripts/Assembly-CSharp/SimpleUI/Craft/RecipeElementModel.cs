/*
 * Holds the data for one recipe ingredient: the item and how many are owned and needed.
 */
using ConcreteSharedLogic.src.Items;

namespace SimpleUI.Craft
{
	public sealed class RecipeElementModel
	{
		public GameItem Item;

		public int OwnedCount;

		public int NeededCount;
	}
}
