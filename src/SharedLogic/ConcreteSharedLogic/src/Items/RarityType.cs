/*
 * Four rarity levels stored in a byte; norarity is zero.
 */
namespace ConcreteSharedLogic.src.Items
{
    public enum RarityType : byte
    {
        norarity,
        uncommon,
        rare,
        mythical
    }
}
