namespace SimpleUI.Inventory
{
    // An element of the player doll: the equipment stack of one EquipType, which takes only the items of that slot.
    public class EquipmentSlot : InventoryElement
    {
    }
}
