using System.Collections.Generic;
using GameItems;
using UnityEngine;

namespace HelperSystem.Utils
{
    public static class HelperUtils
    {
        public static float GetSide(Vector3 screenPosition)
        {
            return screenPosition.x > Screen.width * 0.5f ? -1.0f : 1.0f;
        }

        /// <summary>
        /// Fills the list with the ids of the items the player can take in hand: the weapons of the item database.
        /// </summary>
        public static void GetCanEquipItemsID(List<int> result)
        {
            result.Clear();
            foreach (ItemDataDB item in InventoryDB.itemsDB.GetTable<ItemDataDB>())
            {
                if (item.itemType == ItemTypes.Weapon)
                {
                    result.Add(item.id);
                }
            }
        }
    }
}
