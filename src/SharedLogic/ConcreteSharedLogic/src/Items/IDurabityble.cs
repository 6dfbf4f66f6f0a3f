/*
 * Exposes an int durability, which GameItemStorage.Add scales for new stacks.
 */
namespace ConcreteSharedLogic.src.Items
{
    public interface IDurabityble
    {
        int GetDurability();
    }
}
