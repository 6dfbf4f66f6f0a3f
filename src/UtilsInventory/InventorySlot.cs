/*
 * Inventory slot that shows an item's sprite and count. When selected, it registers the item as a
 * fast slot and opens the context menu for its type.
 */
using UnityEngine;
using GameItems;
using DevToDev;
using GameEvents;

public class InventorySlot : BaseSlot
{
    /// <summary>
    /// Shared by every inventory slot, so ChangeActive can move the selection away from the
    /// previous slot.
    /// </summary>
    public static BaseSlot lastInventory;
    int count;

    public override void InitializeSlot(int id, int count)
    {
        base.InitializeSlot(id, count);
        isEmpty = false;
        SetActiveCountText(true);
        this.count = count;
        if (countText != null)
            countText.text = count.ToString();
        image.color = Color.white;
        var sprite = DB_Core.GetItemSprite(id);
        // An item without a sprite returns its slot to the pool instead of showing a blank cell.
        if (sprite == null) {
            SmartPool.Instance.Despawn(gameObject);
            return;
        }
        image.sprite = sprite;
        backGround.color = new Color(255, 255, 255, 255);
    }

    public override void SetActive()
    {
        if (isEmpty) return;
        if (count <= 0) return;
        var itemID = items[0].id;
        EventManager.Instance.AddFastSlot(items[0].id, items[0].count);

        ChangeActive(ref lastInventory);

        GoogleAnalyticsService.SendEvent("Interface", "Inventory Slot SetActive " + DB_Core.IdToName(items[0].id),
            "Slots", 1);
        GameItems.ContextMenu.Instance.SetActive(transform, BalanceManager.GetItemData(itemID).itemType, itemID);
    }
}
