/*
 * Byte-backed crosshair kinds: one melee and one ranged.
 */
namespace ConcreteSharedLogic.src.Items
{
    public enum CrosshairType : byte
    {
        Melee,
        Ranged
    }
}
