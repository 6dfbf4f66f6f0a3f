/*
 * Declares an empty inventory class with no members.
 */
namespace SimpleUI.Inventory
{
    public class PlayerPocketStorageProxy
    {
    }
}
