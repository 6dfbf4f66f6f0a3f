/*
 * Moves item stacks between the inventory and an open chest. When onChestOpen carries a chest, the
 * chest panel opens and both slot lists are built; a null chest closes the panel. Clicking a slot
 * (onItemMoved) while the chest is open shows a count slider and copies that slot's item. Slider
 * acceptance (onSliderAccept) moves that many items: toward the chest when handlerId is 0
 * (inventory), back to the inventory otherwise. Each move updates the in-memory chest list, the
 * persistent InventoryDB counts for both sides, and the affected UI slots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core.UI;


public class ChestController : MonoBehaviour
{
    private GameItems.DB_Chest chestDB;

    [SerializeField]
    private Transform invRoot;
    [SerializeField]
    private Transform chestRoot;
    [SerializeField]
    private Slider countSlider;

    private Item chosenItem;
    private ChestSlot slot;
    
    private int tempCount;

    private GameObject tempSlot;

    void OnEnable()
    {
        GameEvents.EventManager.Instance.onItemMoved += handleEvent;
        GameEvents.EventManager.Instance.onChestOpen += handleChest;
        GameEvents.EventManager.Instance.onSliderAccept += moveChosenItem;
    }

    void OnDisable()
    {
        GameEvents.EventManager.Instance.onItemMoved -= handleEvent;
        GameEvents.EventManager.Instance.onChestOpen -= handleChest;
        GameEvents.EventManager.Instance.onSliderAccept -= moveChosenItem;
    }

    void handleChest(GameObject chest)
    {
        if (chest != null)
        {
            chestDB = chest.GetComponent<GameItems.DB_Chest>();
            OpenChest();
        }
        else
        {
            CloseChest();
            chestDB = null;
        }
    }

    public virtual void handleEvent(GameObject go)
    {
        if (chestDB.isOpen)
        {
            chooseCountToMove(go);
        }
    }

    private void OpenChest()
    {
        InterfaceController.Instance.SetActivePanel(7);
        RefreshChestSlots();
    }

    private void CloseChest()
    {
        countSlider.gameObject.SetActive(false);
        InterfaceController.Instance.SetActivePanel(1);
    }

    void chooseCountToMove(GameObject chosenSlot)
    {
        
        // A copy is taken instead of keeping the slot's Item, and the slider's maximum is the full
        // stack, so at most the whole stack can be moved.
        chosenItem = new Item();
        slot = chosenSlot.GetComponent<ChestSlot>();
        countSlider.gameObject.SetActive(true);
        countSlider.maxValue = slot.items[0].count;
        chosenItem.count = slot.items[0].count;
        chosenItem.id = slot.items[0].id;
        chosenItem.handlerId = slot.items[0].handlerId;
    }

    public void moveChosenItem()
    {
        if (chosenItem.handlerId == 0)
        {
            // Slider values are truncated to int.
            AddItemToChest(chosenItem,(int)countSlider.value);
        }
        else
        {
            RemoveItemFromChest(chosenItem, (int)countSlider.value);
        }
        countSlider.gameObject.SetActive(false);
    }
    
    public void AddItemToChest(Item itemToAdd, int incrCount=0)
    {
        List<Item> itemList = chestDB.itemsListChest;

        // A move is accepted when the chest has room for a new entry or already holds this id. For
        // example, with capacity 10 and 10 entries, a present id still stacks, but a new id shows
        // "Chest is Full".
        if (chestDB.capacity > itemList.ToArray().Length || itemList.Exists(x => x.id == itemToAdd.id))
        {
            // tempCount keeps the full inventory stack before the entry below may zero count.
            tempCount = itemToAdd.count; 
            if (!chestDB.itemsListChest.Exists(element => element.id == itemToAdd.id))
            {
                itemToAdd.handlerId = chestDB.chestId; //SET Chest Handler ID
                // Item is a reference type, since its count is set through the list indexer, so
                // the added entry is itemToAdd itself. Zeroing count and resetting handlerId apply
                // to both.
                chestDB.itemsListChest.Add(itemToAdd);
                chestDB.itemsListChest[chestDB.itemsListChest.Count - 1].count = 0;
                itemToAdd.handlerId = 0; //RESET TO Inventory Handler ID (id should equal zero)
            }

            foreach (Item itemInChest in chestDB.itemsListChest)
            {
                if (itemInChest.id == itemToAdd.id)
                {
                        InventoryDB.inventoryDB.AddItemToChest(itemToAdd.id, incrCount, chestDB.chestId); //Chest DB INCREMENT
                        InventoryDB.inventoryDB.AddItem(itemToAdd.id, -incrCount, true); //Inventory DB DECREMENTS
                    
                    // Moving the whole stack, for example 5 of 5, marks fullStack so the inventory
                    // slot is despawned. Moving 3 of 5 leaves it showing 2.
                    if (tempCount == incrCount)
                    {
                        itemInChest.count += incrCount;
                        refreshCurrentSlot(itemToAdd, tempCount - incrCount, itemInChest.count, true);
                    }
                    else
                    {
                        itemInChest.count += incrCount;
                        refreshCurrentSlot(itemToAdd, tempCount - incrCount, itemInChest.count);
                    }
                }
            }
        }
        else
            TipsController.instance.SetTip("Chest is Full");
    }

    public void RemoveItemFromChest(Item itemToRemove, int decCount = 0)
    {
        int invSlotCount = 0;
        // The current inventory count for this id comes from the inventory slots. It is 0 when no
        // slot matches, and the last match wins.
        foreach (ChestSlot chSlot in invRoot.GetComponentsInChildren<ChestSlot>())
        {
            if (chSlot.items[0].id == itemToRemove.id)
            {
                invSlotCount = chSlot.items[0].count;
            }
        }
        foreach (Item itemInChest in chestDB.itemsListChest)
        {
            if (itemInChest.id == itemToRemove.id)
            {
                // The entry is removed once the request reaches its count. For example, with 4 in
                // the chest, removing 4 takes the else branch and the inventory gains all 4.
                if (itemInChest.count > decCount)
                {
                    itemInChest.count -= decCount;
                    invSlotCount += decCount;
                    refreshCurrentSlot(itemToRemove, invSlotCount, itemInChest.count);
                }
                else
                {
                    invSlotCount += itemInChest.count;
                    refreshCurrentSlot(itemToRemove, invSlotCount, 0, true);
                    chestDB.itemsListChest.Remove(itemInChest);
                    // The break is needed because the list was just changed; continuing the
                    // foreach would throw.
                    break;
                }
            }
        }
        InventoryDB.inventoryDB.AddItem(itemToRemove.id, decCount, true); //INC INV DB
        InventoryDB.inventoryDB.AddItemToChest(itemToRemove.id, -decCount, chestDB.chestId); //DEC CHEST DB
    }

    private void RefreshChestSlots() //REFRESH ALL SLOTS
    {
        // Rebuilds the inventory side with type filter 0 and the chest side for this chestId.
        InventoryDB.instance.CreatingSlots<ChestSlot>(InventoryDB.inventoryDB, "InventoryDB_Record",
            InventoryDB.instance.prefabChestInventory, invRoot, 0);
        InventoryDB.instance.CreatingSlotsChest<ChestSlot>(InventoryDB.inventoryDB, "ChestDB_Record",
            InventoryDB.instance.prefabChestInventory, chestRoot, 0, chestDB.chestId);
    }

    public void CreatingInventorySlotsChest(int itemTypeFilter)
    {
        InventoryDB.instance.CreatingSlots<ChestSlot>(InventoryDB.inventoryDB, "InventoryDB_Record", InventoryDB.instance.prefabChestInventory, invRoot, itemTypeFilter);
    }

    private void refreshCurrentSlot(Item itemToRefresh, int invCount, int chestCount, bool fullStack = false)
    {
        // The chest-refresh event is raised before any slot changes.
        GameEvents.EventManager.Instance.OnChestRefresh(chestDB);
        // handlerId 0 means the item came from the inventory: the clicked slot is updated or
        // despawned, and the chest slot is updated or created. Otherwise the inventory slot is
        // updated or created, and the clicked chest slot is updated or despawned.
        if (itemToRefresh.handlerId == 0) //REFRESH INV SLOT
       {
            if (fullStack)
            {
                slot.Despawn();
                RefreshChestSlot(itemToRefresh, chestCount, chestRoot, chestDB.chestId);
            }
            else
            {
                slot.InitializeSlot(itemToRefresh.id, invCount);
                RefreshChestSlot(itemToRefresh, chestCount, chestRoot, chestDB.chestId);
            }
        }
        else
        {
            RefreshChestSlot(itemToRefresh, invCount, invRoot, 0); //REFRESH INV SLOT

            if (fullStack)
            {
               slot.Despawn();
            }
            else
            {
                RefreshChestSlot(itemToRefresh, chestCount, chestRoot, chestDB.chestId);
            }
        }
        // chosenItem is cleared, so a slot click through chooseCountToMove must come before the
        // next move.
        chosenItem = null;
        tempSlot = null;
    }

    void RefreshChestSlot(Item itemToRefresh, int count, Transform parent, int handlerId)
    {
        bool isFind = false;
        // The first slot under parent with the same id is reinitialised; when none matches, a
        // pooled slot is spawned.
        foreach (ChestSlot invSlot in parent.GetComponentsInChildren<ChestSlot>())
        {
            if (invSlot.items[0].id == itemToRefresh.id)
            {
                invSlot.GetComponent<ChestSlot>().InitializeSlot(itemToRefresh.id, count, handlerId);
                isFind = true;
                break;
            }
        }
        if (!isFind) //ELSE СОЗДАТЬ ЭЛЕМЕНТ СЛОТА БЕЗ СБОРКИ(least GARB)
        {
            tempSlot = SmartPool.Instance.Spawn(InventoryDB.instance.prefabChestInventory,parent, Vector3.one);
            tempSlot.GetComponent<ChestSlot>().InitializeSlot(itemToRefresh.id, count, handlerId);
        }
    }

    public void sliderAcceptButton()
    {
        // Raises the event instead of calling moveChosenItem, so every onSliderAccept subscriber
        // reacts.
        GameEvents.EventManager.Instance.OnSliderAccept();
    }
}
