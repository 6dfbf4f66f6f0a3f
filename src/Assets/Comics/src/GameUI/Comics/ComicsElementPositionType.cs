/*
 * Where a comics element is placed: at the top or the bottom.
 */
namespace GameUI.Comics
{
    public enum ComicsElementPositionType
    {
        Top,
        Bottom
    }
}
