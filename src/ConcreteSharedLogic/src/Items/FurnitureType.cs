/*
 * Byte-sized furniture categories; unknown is zero, the default of an unset value.
 */
namespace SharedLogic.ConcreteSharedLogic.src.Items
{
    public enum FurnitureType : byte
    {
        unknown,
        box,
        oven,
        factory,
        decor,
        mailStorageBox
    }
}
