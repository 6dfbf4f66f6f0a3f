/*
 * Five display states a craft element can take.
 */
namespace SimpleUI.Craft
{
	public enum CraftElementState
	{
		Unavailable,
		CanOpen,
		Opened,
		Empty,
		CantOpen
	}
}
