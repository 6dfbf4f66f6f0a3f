/*
 * Keeps the quick-use panel in step with the inventory and with save files. AllFastSlots and
 * fastUsageSlots are parallel: a free index found in AllFastSlots is filled in both lists.
 * Inventory changes trigger RefreshFastSlots, which greys out slots whose item count is zero. On
 * save, the first item id of each fastUsageSlot is written as XML under one key. On load, each
 * stored positive id is added back with its current inventory count.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using GameItems;
using GameEvents;
using GALMEZA.Patterns.Base;

public class FSManager : MonoBehaviour
{
	const string SAVE_DATA_KEY = "fastSlots";

	[SerializeField]
	List<BaseSlot> AllFastSlots;

	[SerializeField]
	BaseSlot[] fastUsageSlots;

	/// <summary>
	/// Only item ids are stored, and counts are always re-read from the inventory on load. EMPTY_ID
	/// (0) marks a slot with no item.
	/// </summary>
	[System.Serializable]public sealed class SavedData
	{
		public const int EMPTY_ID = 0;

		[System.Serializable]public struct SlotSaveData
		{
			public int item_id;
		}
		public SlotSaveData[] slotData;

		public SavedData SetData(BaseSlot[] fastUsageSlots)
		{
			slotData = new SlotSaveData[fastUsageSlots.Length];
			for (int i = 0; i < slotData.Length; i++)
			{
				slotData[i] = new SlotSaveData();
				if(fastUsageSlots[i].items != null && fastUsageSlots[i].items.Length > 0)
				{
					slotData[i].item_id = fastUsageSlots[i].items[0].id;
				}
				else
				{
					slotData[i].item_id = EMPTY_ID;
				}
			}
			return this;
		}
	}

	SavedData _savedData;

	string _xmlTxt;


	void OnEnable()
	{
		EventManager.Instance.addFastSlot += AddSlotToPanel;
		DataService.OnAddItems += RefreshFastSlots;
		SaveController.onLoad += OnLoadHandler;
		SaveController.onSaveID += OnSaveHandler;
	}

	void OnDisable()
	{
		EventManager.Instance.addFastSlot -= AddSlotToPanel;
		DataService.OnAddItems -= RefreshFastSlots;
		SaveController.onLoad -= OnLoadHandler;
		SaveController.onSaveID -= OnSaveHandler;
	}

	// обновляем состояние slot в панели 
	void UpdateFastUsageInventory()
	{
		// Slots are only ever disabled here, for example when a count drops from 1 to 0.
		// RefreshFastSlots re-enables a slot once its count is above zero again.
		foreach (BaseSlot slot in AllFastSlots)
		{
			if (slot.isEmpty)
			{
				continue;
			}
			if (InventoryDB.inventoryDB.GetRecord(slot.items[0].id).count < 1)
				slot.SetInteractive(false);

		}
	}

	public void RefreshFastSlots()
	{
		UpdateFastUsageInventory();

		foreach (BaseSlot slot in fastUsageSlots)
		{
			if (slot.items == null)
				continue;
			if (slot.items.Length < 1)
				continue;
			// Ids of 0 or below mean an empty slot and are skipped.
			if (slot.items[0].id <= 0)
				continue;

			InventoryDB_Record record = InventoryDB.inventoryDB.GetRecord(slot.items[0].id);
			slot.InitializeSlot(slot.items[0].id, record.count);
			slot.SetInteractive(record.count > 0);
		}
	}

	public void AddSlotToPanel(ItemData slot)
	{
		Debug.Log("[AddSlotToPanel] ");
		// An item already present in any slot is ignored, so the same item never appears twice.
		if (IsContains(slot.id))
			return;
		GoogleAnalyticsService.SendEvent("Interface", "FastUsagePanel AddSlot " + DB_Core.IdToName(slot.id), "FSP", 1);
		// The item goes into the first empty slot. If every slot is full, nothing changes.
		foreach (BaseSlot fastPanelSlot in AllFastSlots)
		{
			if (!fastPanelSlot.isEmpty)
			{
				continue;
			}
			else
			{
				fastUsageSlots[AllFastSlots.IndexOf(fastPanelSlot)].SetEmpty(false);
				fastUsageSlots[AllFastSlots.IndexOf(fastPanelSlot)].InitializeSlot(slot.id, slot.count);
				fastUsageSlots[AllFastSlots.IndexOf(fastPanelSlot)].SetInteractive(slot.count > 0);
				fastPanelSlot.InitializeSlot(slot.id, slot.count);
				break;
			}
		}
	}

	bool IsContains(int id)
	{
		return AllFastSlots.Any(obj => obj.items != null && obj.items.Length > 0 && obj.items[0].id == id);
	}

	void OnSaveHandler(int id)
	{
		if(_savedData == null)
		{
			_savedData = new SavedData();
		}
		_savedData.SetData(fastUsageSlots);
		string toSave = XmlSerial.GetXML <SavedData>(_savedData);
		SaveController.instance.WriteKey(SAVE_DATA_KEY, toSave, id);
		Debug.Log("saved");
	}

	void OnLoadHandler()
	{
		// Reading always uses GlobalSaveId, whatever id the save handler received.
		var loadedData = SaveController.GetKey<string>(SAVE_DATA_KEY, SaveController.GlobalSaveId);
		if (string.IsNullOrEmpty(loadedData))
		{
			Debug.Log("empty str");
			return;
		}

		var loaded = XmlSerial.GetObjectFromXML<SavedData>(loadedData);

		if(loaded == null)
		{
			Debug.LogError("loadedData == null");
			return;
		}

		// Loaded ids are added on top of the current panel: filled slots stay as they are, and
		// duplicates are skipped by AddSlotToPanel.
		foreach (var item in loaded.slotData)
		{
			if (item.item_id == 0 || item.item_id < 0)
				continue;
			var data = new ItemData {id = item.item_id, count = InventoryDB.inventoryDB.GetRecord(item.item_id).count};

			AddSlotToPanel(data);
		}
		RefreshFastSlots();
	}

}
