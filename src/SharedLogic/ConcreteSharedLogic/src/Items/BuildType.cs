/*
 * Byte-backed kinds of building pieces, with None as the zero value.
 */
namespace ConcreteSharedLogic.src.Items
{
    public enum BuildType : byte
    {
        None,
        Found,
        Wall,
        HalfWall,
        Window,
        Door,
        Column,
        Stair
    }
}
