/*
 * Chest component backed by the inventory database. Placing it picks an id unused in the chest
 * info table and registers the chest. Use toggles isOpen, announces the chest (or null when
 * closing) and, on opening, reloads the item list from the chest table rows with that id.
 */
using UnityEngine;
using System.Collections.Generic;
using SQLite4Unity3d;

namespace GameItems
{
    // дочерний класс базы данных сундука, наследуется от DB_Core
    // класс отвечает за отображение и сохранение инвентаря сундука
    public class DB_Chest : DB_Core, PlaceAble
    {
        public static string inventoryTableName = "InventoryDB_Record";
        public static string chestTableName = "ChestDB_Record";
        public static string chestInfoTableName = "ChestInfo_Record";

        public SQLiteConnection _connection;

        public static DataService inventoryDB;                               // БД сундука
        public List<Item> itemsListChest;                                    // список содержимого сундука
        [SerializeField]
        UnityEngine.UI.Slider countSlider;
        public int capacity;
        public int chestId = 1;                                                  // id сундука
        private GameObject tempSlot;
        public bool isOpen = false;                                               // переменная указывает на текущее состояние сундука

		void OnEnable()
		{
			GameEvents.EventManager.Instance.onChestRefresh += ChestRefresh;
		}
		void OnDisable()
		{
            GameEvents.EventManager.Instance.onChestRefresh -= ChestRefresh;
		}

		void ChestRefresh (DB_Chest db_ch)
		{
            // Shares the other chest's list object rather than copying it.
            itemsListChest = db_ch.itemsListChest;
		}

        public override void Use()
        {
			// слушать события, если сундук закрыт - посылать его
			// если открыт - посылать пустое событие
			if (!isOpen) {
				GameEvents.EventManager.Instance.OnChestOpen (gameObject);
				// The item list is reloaded only when opening, after the open event has been sent.
				ReFillItemsList ();
			}
			else
				GameEvents.EventManager.Instance.OnChestOpen(null);
			isOpen = !isOpen;
        }
        void OnMouseDown()
        {
            Use();
        }

        // метод вызывается для постановки сундука
        public void PlaceChest(string chestInfo = null)
        {
            if (chestInfo == null) {
				// Starts from the instance id and counts up to the first id not in the chest info
				// table; for example, 5000 taken and 5001 free gives 5001.
				chestId = GetInstanceID ();

				while (CheckChestIdExist (chestId)) {
					chestId = chestId + 1;
				}
				InventoryDB.inventoryDB.AddChestDB (chestId, capacity);
			} else {
				// int.Parse throws on text that is not an integer.
				chestId = int.Parse (chestInfo);
			}
			isPickupAble = true;
        }

        void ReFillItemsList()
        {    
            // A new list each time, so earlier references keep the old contents.
            itemsListChest = new List<Item>();

            foreach (var chestItem in InventoryDB.inventoryDB.GetTableDataChest(chestTableName))
            {
                if (chestItem.handlerId == chestId)
                {
                    // Rows with zero or negative counts are skipped.
                    if (chestItem.count <= 0)
                        continue;
                    ItemData itemData = BalanceManager.GetItemData(chestItem.id);

                    Item newItem = new Item();

                    newItem.id = chestItem.id;
                    newItem.handlerId = chestId;
                    newItem.count = chestItem.count;
                    itemsListChest.Add(newItem);
                    newItem = null;
                }
            }
        }

        bool CheckChestIdExist(int chestId)
        {
            foreach (var chestItem in InventoryDB.inventoryDB.GetTableDataChest(chestInfoTableName))
            {
                // Linear scan of all rows for every candidate id.
                if (chestId == chestItem.id)
                    return true;
            }
            return false;
        }
        #region PlaceAble implementation

        public void Place(bool isFromSave = false)
        {
            // Always passes null, so each call allocates a new id and adds a chest record;
            // isFromSave is not read.
            PlaceChest(null);
        }
        #endregion
    }
}
