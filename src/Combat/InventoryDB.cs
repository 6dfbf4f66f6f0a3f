/*
 * Owns the game's item stores and builds the inventory, chest and craft slot grids from them. The
 * per-save inventory connection opens lazily from SaveController.GlobalSaveId, so that id must be
 * set before first access; on a new game that first access also creates the tables. Each slot
 * builder clears its container first, then spawns one pooled slot per record that passes its
 * count, item-data and type checks. Item-added and panel-open events rebuild the inventory grid
 * with the last filter used.
 */
using UnityEngine;
using GALMEZA.Patterns;
using GameItems;
using DevToDev;
using GameEvents;
using System;
using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;

public class InventoryDB : Singleton<InventoryDB>
{
	[Space(10f), Header("DataBases")]
	public const string INVENTORY_DB_KEY = "ForestSurvivior_Inventory";
	public static string DatabaseKey = string.Empty;
	public static string inventoryTableName = "InventoryDB_Record";
	public const string DB_NEWCRAFT_KEY = "_craft";
	public const string DB_ITEMS_KEY = "_ItemDataDB";
	public const string DB_COOK_KEY = "ForestSurvivior_Cook";
	public static string itemsDBName = "Items";
	public const string TUTORIAL_INVENTORY = "TutorialInventory";

	/// <summary>
	/// Copied from MySingleton.isNewGame in Awake and cleared after the first connection, so table
	/// creation runs once per Awake.
	/// </summary>
	private static bool isCreateNewDB;

	#region dataBases

	private static DataService _inventoryDB;
	/// <summary>
	/// With isCreateNewDB set, the first access goes through ConnectInventoryDB and creates tables.
	/// Once opened, the same connection is returned even if the save id changes, until
	/// DisposeInventoryDb or OnDestroy clears it.
	/// </summary>
	public static DataService inventoryDB
	{
		get
		{
			if(_inventoryDB == null) {
				Debug.LogWarning("Inventory Not Found... Conecting to " + SaveController.GlobalSaveId + ".");
				if(isCreateNewDB) {
					ConnectInventoryDB();
					isCreateNewDB = false;
				}
				else
					_inventoryDB = new DataService(INVENTORY_DB_KEY, SaveController.GlobalSaveId.ToString());
			}
			return _inventoryDB;
		}
	}

	/// <summary>
	/// Drops the cached connection without closing it, so the next inventoryDB access reconnects
	/// with the then-current GlobalSaveId.
	/// </summary>
	public static void DisposeInventoryDb()
	{
		_inventoryDB = null;
	}

	private static DataService _new_craftDB;
	/// <summary>
	/// The craft, item and cook stores pass an empty second argument, so unlike the inventory they
	/// are not tied to a save slot.
	/// </summary>
	public static DataService new_craftDB
	{
		get { return _new_craftDB ?? (_new_craftDB = new DataService(DB_NEWCRAFT_KEY, string.Empty)); }
	}

	private static DataService _itemsDB;
	public static DataService itemsDB
	{
		get { return _itemsDB ?? (_itemsDB = new DataService(DB_ITEMS_KEY, string.Empty)); }
	}

	public static DataService _cookDB;
	public static DataService cookDB
	{
		get { return _cookDB ?? (_cookDB = new DataService(DB_COOK_KEY, string.Empty)); }
	}

	public static InventorySlot activeSlot;

	#endregion

	private int _inventoryFilter;
	/// <summary>
	/// Analytics fire only on a change, e.g. setting 3 twice sends one event, but the value is
	/// always stored for the refresh hooks.
	/// </summary>
	private int InventoryFilter
	{
		set
		{
			if(_inventoryFilter != value) {
				GoogleAnalyticsService.SendEvent("Interface", "Set Inventory Filter " + value, "Fishing", 1);
			}
			_inventoryFilter = value;
		}
		get { return _inventoryFilter; }
	}

	#region mono

	public override void Awake()
	{
		base.Awake();
		// Read here so that the flag LevelLoader.NewGame sets before loading decides whether the
		// first connection creates tables.
		isCreateNewDB = MySingleton.isNewGame;
	}

	/// <summary>
	/// Swaps the cache for a save-independent tutorial store; inventoryDB returns it until the
	/// cache is cleared.
	/// </summary>
	private static void ConnectTutorialDB()
	{
		_inventoryDB = new DataService(TUTORIAL_INVENTORY, string.Empty);
		inventoryDB.CreatDatabase();
	}

	private static void ConnectInventoryDB()
	{
		_inventoryDB = null;
		if(_inventoryDB != null) {
			_inventoryDB.Close();
		}
		// Assigned before the property is read below, so inventoryDB returns this connection
		// instead of re-entering its lazy branch.
		_inventoryDB = new DataService(INVENTORY_DB_KEY, SaveController.GlobalSaveId.ToString());
		// create db
		inventoryDB.CreatDatabase();
	}

	#endregion

	/// <summary>
	/// An empty list yields false, which keeps every recipe that goes through this check closed.
	/// </summary>
	private bool CheckWorbench(int type, List<WorkbenchState> wbs)
	{
		foreach(var state in wbs) {
			if((int)state.Type == type) {
				return true;
			}
		}
		return false;
	}

	#region Inventory

	public GameObject prefabSlotCook;
	public GameObject prefabSlotCraft;
	public GameObject prefabSlotInventory;
	public GameObject prefabChestInventory;

	GameObject TempSlot;

	/// <summary>
	/// Closes the context menu and records the filter before despawning old children, then spawns
	/// slots; ItemTypes.All skips the type check.
	/// </summary>
	public void CreatingSlots<T>(DataService dts, string tableName, GameObject prafab, Transform parent, int itemTypeFilter) where T : BaseSlot
	{
		Debug.Log("CreatingSlots");
		GameItems.ContextMenu.Instance.DisableAndClear();
		InventoryFilter = itemTypeFilter;
		RemovingSlots(parent.gameObject);
		foreach(var record in dts.GetTableData()) {
			if(record.count <= 0)
				continue; // do not generate empty items slots
			ItemData data = BalanceManager.GetItemData(record.id);
			if(data == null) continue;
			if(itemTypeFilter != (int)ItemTypes.All && !data.CompareItemType((ItemTypes)itemTypeFilter))
				continue;

			TempSlot = SmartPool.Instance.Spawn(prafab, parent, Vector3.one);
			var slotComponent = TempSlot.GetComponent<BaseSlot>();
			slotComponent.InitializeSlot(record.id, record.count);

		}
	}

	/// <summary>
	/// Reads only the named chest table and keeps rows whose handlerId equals ChestID. Unlike
	/// CreatingSlots, a record without item data still passes when the filter is All.
	/// </summary>
	public void CreatingSlotsChest<T>(DataService dts, string tableName, GameObject prafab, Transform parent, int itemTypeFilter, int ChestID) where T : BaseSlot
	{
		Debug.Log("CreatingSlots");
		InventoryFilter = itemTypeFilter;
		RemovingSlots(parent.gameObject);
		var recs = dts.GetTableData();
		foreach(var record in dts.GetTableDataChest(tableName)) {
			if(record.handlerId == ChestID)
			{
				if(record.count <= 0)
					continue; // do not generate empty items slots
				ItemData data = BalanceManager.GetItemData(record.id);
				if(itemTypeFilter != (int)ItemTypes.All && (data == null || !data.CompareItemType((ItemTypes)itemTypeFilter)))
					continue;

				TempSlot = SmartPool.Instance.Spawn(prafab, parent, Vector3.one);
				var slotComponent = TempSlot.GetComponent<BaseSlot>();
				slotComponent.InitializeSlot(record.id, record.count, record.handlerId);
			}

		}
	}

	public void CreatingSlots<T>(int itemTypeFilter) where T : BaseSlot
	{
		CreatingSlots<T>(inventoryDB, inventoryTableName, prefabSlotInventory, InterfaceController.Instance.containerInventory.transform, itemTypeFilter);
	}

	public void CreatingInventorySlots(int itemTypeFilter = 0)
	{
		CreatingSlots<InventorySlot>(inventoryDB, inventoryTableName, prefabSlotInventory, InterfaceController.Instance.containerInventory.transform, itemTypeFilter);
		// Raised after the slots exist, so listeners see the rebuilt grid.
		EventManager.Instance.RaiseOnInventoryCategoryCreated(itemTypeFilter);
	}

	public void CreatingCraftSlots<T>(Transform parent, DataService dts, GameObject prafab, ItemTypes itemTypeFilter, List<WorkbenchState> states, int playerLevel, bool showClosed) where T : BaseSlot
	{
		RemovingSlots(parent);
		var recipes = dts._connection.Table<CraftRecord>().ToList();
		// Grouping by item_id keeps the first recipe row per item, so that row alone decides the
		// level and workbench check.
		foreach(var record in recipes.GroupBy(r => r.item_id).Select(g => g.First())) {
			// Both checks must pass: a recipe at player_level 5 stays closed for a level-4 player
			// even with its workbench built.
			bool isOpen = record.player_level <= playerLevel && CheckWorbench(record.item_group, states);
			// Closed recipes appear only when showClosed is set, and then as non-interactive
			// slots.
			if(!isOpen && !showClosed)
				continue;
			ItemData data = BalanceManager.GetItemData(record.item_id);
			if(data == null || itemTypeFilter != ItemTypes.All && !data.CompareItemType(itemTypeFilter))
				continue;
			TempSlot = SmartPool.Instance.Spawn(prafab, parent, Vector3.one);
			var slotComponent = TempSlot.GetComponent<T>();
			slotComponent.InitializeSlot(record.item_id, 1);
			slotComponent.SetInteractive(isOpen);
		}
	}

	/// <summary>
	/// The count is read once and child 0 taken each pass, which empties the container only if
	/// Despawn moves each object out of it.
	/// </summary>
	public void RemovingSlots(Transform container, bool force = true)
	{
		var count = container.childCount;
		for(int i = 0; i < count; i++) {
			SmartPool.Instance.Despawn(container.GetChild(0).gameObject);
		}
	}

	public void RemovingSlots(GameObject container)
	{
		RemovingSlots(container.transform);
	}

	#endregion

	/// <summary>
	/// Rows are deleted before inserting, so an empty list leaves no recipes.
	/// </summary>
	public void PopulateNewCraftDBFromServer(List<CraftRecord> crafts)
	{
		new_craftDB._connection.DeleteAll<CraftRecord>();
		new_craftDB._connection.InsertAll(crafts);
	}

	#region mono

	private void OnEnable()
	{
		GameEvents.EventManager.Instance.onItemAdded += RefreshInvetoryFilter;
		InterfaceController.Instance.onSetActiveInterfacePanel += RefreshOnInventoryOpen;
	}

	private void OnDisable()
	{
		GameEvents.EventManager.Instance.onItemAdded -= RefreshInvetoryFilter;
		InterfaceController.Instance.onSetActiveInterfacePanel -= RefreshOnInventoryOpen;
	}

	private void OnDestroy()
	{
		// Closes and clears the cache so a later scene reconnects to the then-current save.
		if(inventoryDB != null) {
			inventoryDB.Close();
		}
		_inventoryDB = null;
	}

	#endregion

	#region inventory update hooks

	private void RefreshOnInventoryOpen(GameObject go)
	{
		if(InterfaceController.Instance.IsPlayerPanel(go)) {
			Debug.Log("Refresh Invetory With Filter onSetActiveInterfacePanel");
			CreatingSlots<InventorySlot>(InventoryFilter);
		}
	}

	/// <summary>
	/// The item id is ignored; the grid is rebuilt only while the inventory tab is visible.
	/// </summary>
	private void RefreshInvetoryFilter(int itemID)
	{
		if(InterfaceController.Instance.InventroyTab.activeInHierarchy) {
			Debug.Log("Refresh Invetory With Filter onItemAdded");
			CreatingSlots<InventorySlot>(InventoryFilter);
		}
	}

	#endregion
}
