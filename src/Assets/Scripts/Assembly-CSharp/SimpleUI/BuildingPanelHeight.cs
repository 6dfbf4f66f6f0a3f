/*
 * Two heights of the building panel: hidden or shown.
 */
namespace SimpleUI
{
	public enum BuildingPanelHeight
	{
		Hide,
		Show
	}
}
