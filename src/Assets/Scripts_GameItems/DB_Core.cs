using System;
using UnityEngine;

namespace GameItems
{
    /// <summary>
    /// An item lying in the world (a drop, a tool in the hand, a placed chest): the items it holds, which the
    /// player picks up into the inventory; and the item names and icons by id.
    /// </summary>
    public class DB_Core : InteractableBase
    {
        private const string ICONS_PATH = "Icons/";

        public Item[] items = new Item[0];
        public bool isPickupAble = true;

        public override GameObject icon { get; set; }

        public override string path
        {
            get { return IconPath.PickUpIcon.ToString(); }
        }

        public override bool canInteract
        {
            get { return isPickupAble && gameObject.activeInHierarchy; }
        }

        public override float interactTime
        {
            get { return 0.5f; }
        }

        public override void Use()
        {
            foreach (var item in items)
            {
                InventoryDB.inventoryDB.AddItem(item.id, item.count, true);
            }
            GameEvents.EventManager.Instance.OnDB_CoreUsed(gameObject);
            Destroy(gameObject);
        }

        public void Init(bool isPickup)
        {
            isPickupAble = isPickup;
        }

        /// <summary>
        /// Drops its items at the point (each by its rate), as items lying there for the player to pick up.
        /// </summary>
        public void GetDrop(Vector3 point)
        {
            foreach (var item in items)
            {
                if (UnityEngine.Random.value > item.rate)
                {
                    continue;
                }
                var drop = SmartPool.Instance.Spawn(Resources.Load<GameObject>("Items/" + IdToName(item.id)), point, Quaternion.identity);
                var dropCore = drop.GetComponent<DB_Core>() ?? drop.AddComponent<DB_Core>();
                dropCore.items = new[] { new Item { id = item.id, count = item.count } };
                dropCore.isPickupAble = true;
            }
        }

        public static string IdToName(int id)
        {
            return ((AllItems)id).ToString();
        }

        public static int NameToId(string name)
        {
            AllItems item;
            if (Enum.TryParse(name, out item))
            {
                return (int)item;
            }
            Debug.LogWarning("No item named " + name);
            return 0;
        }

        public static Sprite GetItemSprite(int id)
        {
            return Resources.Load<Sprite>(ICONS_PATH + IdToName(id));
        }
    }
}
