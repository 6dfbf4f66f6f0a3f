/*
 * Where a helper view is placed on screen: top, center or bottom.
 */
namespace HelperSystem
{
    public enum HelperUIPositionType
    {
        Top,
        Center,
        Bottom
    }
}
