/*
 * Where a piece of furniture attaches: to the floor or a wall.
 */
namespace Core.Building
{
    public enum FurnAnchorType : byte
    {
        Floor,
        Wall
    }
}
