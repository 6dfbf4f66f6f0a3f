/*
 * Points the helper highlight and gesture at an inventory slot that holds an equippable item.
 * Execute runs the base setup, then starts a coroutine on the HelperController singleton. The
 * coroutine waits briefly and calls SetupHighlight, which scans the scene's InventorySlot objects
 * and moves both UI markers to the chosen slot.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

using GameUI.Helper;

using HelperSystem.Utils;

namespace HelperSystem.Actions
{

	public class ActionPlayerHasItemToEquip : ActionBasic
	{

		#region CACHE

			private InventorySlot _inventorySlot;

			private List<int> _itemsToEquipIDCache = new List<int>();

		#endregion

		#region INITIALIZE
			
			public ActionPlayerHasItemToEquip (Action<HelperMessageType> callback, HelperMessageType messageType) : base (callback, messageType) 
			{}

			public override void Execute()
			{
				base.Execute();

				SingletonMonoBehaviour<HelperController>.Instance.StartCoroutine(SetupCoroutine());
			}

		#endregion

		#region EVENT HELPERS
			
			private IEnumerator SetupCoroutine()
			{
				// Waits 0.1 s of unscaled time, so the delay still runs out while Time.timeScale
				// is zero.
				yield return new WaitForSecondsRealtime(0.1f);
				SetupHighlight();
			}

			private void SetupHighlight()
			{
				HelperUIController helperUI = SingletonMonoBehaviour<HelperController>.Instance.UIController;

				HelperUtils.GetCanEquipItemsID(_itemsToEquipIDCache);

				InventorySlot[] inventories = GameObject.FindObjectsOfType<InventorySlot>();
				for (int i = 0; i < inventories.Length; i++)
				{
					// The field keeps the last slot examined. The loop stops at the first slot
					// whose first item id is in the cache and whose y position is at least 100. If
					// no slot qualifies, the markers go to the last slot in the array.
					_inventorySlot = inventories[i];
					if (_inventorySlot.items != null && _inventorySlot.items[0] != null && _itemsToEquipIDCache.Contains(_inventorySlot.items[0].id))
					{
						if (_inventorySlot.transform.position.y >= 100.0f)
						{
							break;
						}
					}
				}

				helperUI.HighlightBG.position = _inventorySlot.transform.position;
				helperUI.GestureRoot.position = _inventorySlot.transform.position;
			}

		#endregion

	}
}
