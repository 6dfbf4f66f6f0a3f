/*
 * Byte-valued keys of two temporary stats, with IsDeadLastTime as zero.
 */
namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    public enum TemporaryStats : byte
    {
        IsDeadLastTime,
        LastIsland
    }
}
