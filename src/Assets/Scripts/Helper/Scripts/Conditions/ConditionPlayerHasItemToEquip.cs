/*
 * Decides whether to offer the equip-item hint. The scene must be active, the tutorial completed
 * and the hint not yet completed. The inventory must also hold a positive count of an equippable
 * item, and the inventory tab must be shown. HasItem fills the equippable id list lazily through
 * HelperUtils and scans the InventoryDB records, using IsToEquip to match each id.
 */
using System.Collections.Generic;

using UnityEngine;

using Core;

using Player;

using GameItems;

using HelperSystem.Utils;
using HelperSystem.Containers;

namespace HelperSystem.Conditions
{
	public class ConditionPlayerHasItemToEquip : AbstractHelperCondition
	{

		#region FIELDS
			
			string _sceneName;

			private List<int> _itemsToEquipID = new List<int>();

		#endregion

		#region INITIALIZE
			
			public ConditionPlayerHasItemToEquip (string sceneName)
			{
				_sceneName = sceneName;
				_messageType = HelperMessageType.HasItemToEquip;
			}

		#endregion

		#region EVENT HELPERS

			public override bool IsAvailable ()
			{
				return SingletonMonoBehaviour<ScenesHelper>.Instance.IsSceneActive(_sceneName) && 
					   SingletonMonoBehaviour<HelperController>.Instance.IsTutorialCompleted &&
					   !SingletonMonoBehaviour<HelperController>.Instance.IsComplete(GetHelperMessageID()) &&
					   this.HasItem() && 
					   IsInventoryInterface();
			}

			private bool IsInventoryInterface()
			{
				return InterfaceController.Instance.InventroyTab.activeInHierarchy;
			}

			private bool HasItem()
			{
				bool result = false;

				// The id list is filled only while it is empty, so a filled list is reused; if it
				// comes back empty, it is requested again on the next call.
				if (_itemsToEquipID.IsNullOrEmpty())
				{
					HelperUtils.GetCanEquipItemsID(_itemsToEquipID); 
				}

				List<InventoryDB_Record> inventoryData = InventoryDB.inventoryDB.GetTableData();
				if (!inventoryData.IsNullOrEmpty())
				{
					for (int i = 0; i < inventoryData.Count; i++)
					{
						// A record counts only if its id is equippable and its count is above
						// zero; the first match stops the scan.
						result = IsToEquip(inventoryData[i].id) && inventoryData[i].count > 0;

						if (result)
						{
							break;
						}
					}
				}

				return result;
			}

			private bool IsToEquip(int itemID)
			{
				for (int i = 0; i != _itemsToEquipID.Count; i++)
				{
					if (_itemsToEquipID[i] == itemID)
					{
						return true;
					}
				}
				
				return false;
			}
		#endregion
	}

}
