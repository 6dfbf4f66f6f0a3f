/*
 * Byte-valued fabrique state; Normal is zero, so it is the default.
 */
namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    public enum FabriqueState : byte
    {
        Normal,
        Broken
    }
}
