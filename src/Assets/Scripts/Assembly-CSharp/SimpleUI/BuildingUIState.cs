/*
 * Whether the building UI is hidden or shown.
 */
namespace SimpleUI
{
	public enum BuildingUIState
	{
		Hide,
		Show
	}
}
