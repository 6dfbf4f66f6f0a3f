/*
 * Six tool kinds stored as bytes; None is zero, the default.
 */
namespace ConcreteSharedLogic.src.Items
{
    public enum ToolTypes : byte
    {
        None,
        Axe,
        Pickaxe,
        Sword,
        Spear,
        Bow
    }
}
