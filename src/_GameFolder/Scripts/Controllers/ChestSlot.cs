/*
 * A slot used in both the inventory and chest panels of the chest screen. items[0] holds the id,
 * the count and a handler id, which is 0 for inventory items and the chest id for chest items.
 * Clicks are sent out as item-moved events.
 */
using UnityEngine;
using UnityEngine.UI;
using GameItems;
using UnityEngine.EventSystems;

public class ChestSlot : BaseSlot
{
    /// <summary>
    /// This static hides the base lastInventory, so chest slots keep their own last-highlighted
    /// slot.
    /// </summary>
    public new static BaseSlot lastInventory;

    // INVENTORY ITEM (INVENTORY=0)
    public override void InitializeSlot(int id, int count)
    {

        base.InitializeSlot(id, count);

        // Sets the sprite, count text and white tint for an inventory slot.
        image.sprite = DB_Core.GetItemSprite(id);
        isEmpty = false;
        SetActiveCountText(true);
        if (countText != null)
        {
            countText.text = count.ToString();
        }
        image.color = Color.white;
        image.sprite = DB_Core.GetItemSprite(id);
    }

    // CCHEST ITEM (INVENTORY!=0)
    public virtual void InitializeSlot(int id, int count, int handlerId)
    {
        base.InitializeSlot(id, count);

        if (items == null)
        {
            items = new Item[] { new Item { id = id, count = count, handlerId = handlerId } };
        }
        else
        {
            // Any other array length is replaced with one fresh Item, whose fields are filled in
            // below.
            if (items.Length != 1)
            {
                items = new Item[] { new Item() };
            }

            items[0].count = count;
            items[0].handlerId = handlerId;
            SetActiveCountText(true);
            countText.text = count.ToString();
            image.sprite = DB_Core.GetItemSprite(id);

            if (items[0].id != id)
            {
                items[0].id = id;
            }
        }
    }

    public override void SetActive()
    {
        if (!isEmpty)
        {
            backGround.color = activeColor;
            // ChangeActive gets the shared field by ref, so it can swap the highlighted slot.
            ChangeActive(ref lastInventory);
        }
    }

    /// <summary>
    /// CLICK ON CHEST
    /// if HandlerId is 0 - Item Inventory is chosen
    ///     Else - Chest Is Chosen
    /// </summary>
    public override void Use()
    {
        // Both kinds of slot raise the same event; ChestController picks the direction from
        // items[0].handlerId.
        if (items[0].handlerId == 0)
        {
            GameEvents.EventManager.Instance.OnItemMoved(gameObject);
        }
        else
        {
            GameEvents.EventManager.Instance.OnItemMoved(gameObject);
        }
    }
}
