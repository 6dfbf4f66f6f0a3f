using UnityEngine;
using UnityEngine.UI;
using GALMEZA.Patterns;
using System.Collections;
using System.Linq;
using GameEvents;
using GALMEZA.Patterns.Base;
using System.Collections.Generic;
using System;
using SmartLocalization;
using GameCook;
using Advertise;
using GALMEZA.IronSrcServices;
using SQLite4Unity3d;

namespace GameItems
{
	[ExecuteInEditMode]
	public partial class CraftManager : MonoBehaviour
	{
		private const string TIME_LOCALIZATION_KEY = "Game.Time";
		private const string PLACEMENT_ID = "addResources";
		private const int SKIP_CRAFT_GOLD = 5;
		private const int ARROWS_COUNT = 10;

		private const string SAVE_DATA_KEY = "CACHED_CRAFT_DATA";

		private static CraftManager _instance;

		#region Inspector Fields
        [Header("Item Info")]
        [SerializeField]
        Text nameRes;

        [SerializeField]
        Image icon;

        [SerializeField]
        int lastSlotID;

        [SerializeField]
        Transform craftRoot;

        [SerializeField]
        Transform recepieRoot;

		[Header("Craft Indicators")]
		[SerializeField]
		Image craftIndicator;

		[SerializeField]
		Image craftFill;

		[SerializeField]
		Text craftTextTime;

		[SerializeField]
		GameObject craftButton;

		[Header("Craft Multiplier")]
		[SerializeField]
		int multiplier;

		[SerializeField]
		private Text multiplierText;

		[SerializeField]
		private Text craftTimeText;
		#endregion

		#region Private Fields
		private float craftTime;
		private string _actualUICraftTime;
		private int _lastFilter;
		private int craftingID;
		private CraftSaveData _savedData;
		string _itemName;
		IEnumerator crafting;

		private WorkbenchState _handMade = new WorkbenchState(0, Workbench.Null);

		private List<WorkbenchState> _enabledWorkbenches;
		private TableQuery<CraftRecord> _craftTable;
		#endregion

		#region Static Fields
		public static event Action<int> setInfo;
		public static event Action<int> itemCrafted;
       	
		public static CraftManager instance
		{
			get
			{
				return _instance ?? (_instance = FindObjectOfType<CraftManager>());
			}
		}
		#endregion
		#region Properties

		public float CraftProgress { get; private set; }
		public List<WorkbenchState> EnabledWorkbenches {
			get {
				if (_enabledWorkbenches == null) {
					_enabledWorkbenches = new List<WorkbenchState> ();
					_enabledWorkbenches.Add (_handMade);
				}
				return _enabledWorkbenches;
			}
			set {
				_enabledWorkbenches = value;
			}
		}

		public void SetInfoEvent(int item) {
			var handler = setInfo;

			if (handler != null)
				handler.Invoke (item);
		}
		public TableQuery<CraftRecord> craftTable {
			get {
				if (_craftTable == null || !_craftTable.Any())
				{
					Debug.Log("Getting craft table");
					_craftTable = InventoryDB.new_craftDB._connection.Table<CraftRecord>();
				}
				return _craftTable;
			}
		}

		[SerializeField]
		string bits;

		#endregion
		#region MonoBehaviour Lifecycle

		private void Awake()
		{
			_instance = this;
			SetActive(false);
		}

		private void OnEnable()
		{
			CookingPot.onCookingTriggerEnter += SetCookingPotTriggerEnter;
			CookingPot.onCookingTriggerExit += SetCookingPotTriggerExit;
			PlayerStats.onPlayerLevelUp += CreatSlots;
			EventManager.Instance.onCookButton += CookButton;
			EventManager.Instance.onActiveTab += ContinueCraft;
			SaveController.onLoad += OnLoadHandler;
			SaveController.onSaveID += OnSaveHandler;
			if(LanguageManager.HasInstance)
				LanguageManager.Instance.OnChangeLanguage += OnLocalizationChangedHandler;
		}

		private void OnDisable()
		{
			CookingPot.onCookingTriggerEnter -= SetCookingPotTriggerEnter;
			CookingPot.onCookingTriggerExit -= SetCookingPotTriggerExit;
			PlayerStats.onPlayerLevelUp -= CreatSlots;
			EventManager.Instance.onCookButton -= CookButton;
			EventManager.Instance.onActiveTab -= ContinueCraft;
			SaveController.onLoad -= OnLoadHandler;
			SaveController.onSaveID -= OnSaveHandler;
			if(LanguageManager.HasInstance)
				LanguageManager.Instance.OnChangeLanguage -= OnLocalizationChangedHandler;
		}

		private void OnLocalizationChangedHandler(LanguageManager languageManager)
		{
			UpdateCraftTimeText(_actualUICraftTime);
			SetResNameText(_itemName);
		}
		#endregion

		public void AddWorkBench(WorkbenchState[] workbench) {
			foreach (var w in workbench)
				EnabledWorkbenches.Add (w);
		}

		public void UpdateBitsText(int enabledWorkbenches) {

			bits = enabledWorkbenches.ToBitArray().ToBitString();
		}

		public void RemoveWorkBench(WorkbenchState[] workbenches) {
			foreach (var workbench in workbenches)
				EnabledWorkbenches.Remove(workbench);
		}

		public void AddMultiplier(int value)
		{
			multiplier += value;
			if (multiplier < 1)
				multiplier = 1;

			multiplierText.text = ((multiplier) * GetArrowsMult(lastSlotID)).ToString();

			UpdateCraftTimeText((craftTime * multiplier).ToString());
			RecepieSlots(lastSlotID);
		}

		int GetArrowsMult(int id)
		{
			return IsArrows(id) ? ARROWS_COUNT : 1;
		}

		public void CreatSlots()
		{
			Debug.Log("CreatSlots");
			CreatSlots(_lastFilter, EnabledWorkbenches);
		}

		public void CreatSlots(int slotFilter)
		{
			CreatSlots(slotFilter, EnabledWorkbenches);
		}


		public void CreatSlots(int slotFilter, List<WorkbenchState> states, bool showClosed = false)
		{
			Debug.Log ("Creat Craft Slots");
			_lastFilter = slotFilter;
			Singleton<InventoryDB>.Instance.CreatingCraftSlots<CraftSlot>(craftRoot, InventoryDB.new_craftDB, Singleton<InventoryDB>.Instance.prefabSlotCraft, (ItemTypes)slotFilter, states, PlayerStats.CurrentLevel, showClosed);

			if (lastSlotID == 0)
				SetDefaultCraftItem();

            EventManager.Instance.RaiseOnCraftSlotsCreated(slotFilter);
        }

		public void SetInfo(int itemID)
		{
			SetInfoEvent (itemID);
			if (crafting != null)
				return;
			
			_itemName = DB_Core.IdToName(itemID);

			SetActive(false);
			lastSlotID = itemID;

			if (lastSlotID != 0)
				craftTime = BalanceManager.GetItemData(lastSlotID).craftTime;
			UpdateCraftTimeText(craftTime.ToString());
			AddMultiplier(-multiplier);
			SetResNameText(_itemName);
			icon.sprite = DB_Core.GetItemSprite(lastSlotID);
			icon.color = Color.white;
			RecepieSlots(itemID);

			if (craftTable.Count(x => x.item_id == itemID) != 0)
				SetCraft(true);
		    EventManager.Instance.RaiseOnCraftInfoSet(itemID);
		}

		void SetResNameText( string itemName)
		{
			nameRes.text = Localization.GetItemName(itemName);
		}

		void UpdateCraftTimeText(string value)
		{
			_actualUICraftTime = value;
			craftTimeText.text = Localization.GetValueWithinCategory(TIME_LOCALIZATION_KEY) + " : " +  value;
		}

		public void SetDefaultCraftItem()
		{
			var defaultItem = craftRoot.GetChild(0).GetComponent<CraftSlot>().items[0].id;
			SetInfo(defaultItem);
		}

		void RecepieSlots(int itemID)
		{			
            GALMEZA.Patterns.Singleton<InventoryDB>.Instance.RemovingSlots(recepieRoot, true);

			foreach (var resource in craftTable.Where(x => x.item_id == itemID))
			{
				GameObject slot_insp = SmartPool.Instance.Spawn (GALMEZA.Patterns.Singleton<InventoryDB>.Instance.prefabSlotCraft);
                slot_insp.transform.SetParent (recepieRoot);
                slot_insp.transform.localScale = Vector3.one;
                CraftSlot slotSc = slot_insp.GetComponent<CraftSlot> ();
                slotSc.InitializeSlot (resource.res_id, resource.res_count * multiplier);
                slotSc.SetActiveCountText (true);
			}
		}

		public void CraftItem()
		{
			if (MySingleton.isMultiplayer) {
				NetworkController.Instance.DoCraft (lastSlotID, multiplier);
			}
			else {
				CraftItem (lastSlotID, multiplier);
    			GoogleAnalyticsService.SendEvent("Interface", "Craft Start " + DB_Core.IdToName(lastSlotID), "Crafting", 1);
			}
		}

		public void ContinueCraft(int id, int count, int endCraftTime, float currentCraftTime)
		{
			crafting = Craft (id, endCraftTime * count, currentCraftTime);
			StartCoroutine (crafting);
		}

		public void CraftItem(int id, int multiplier)
		{
			if (id <= 0 && id >= 125)
			{
				Debug.LogError("TryCraft() id <= 0");
			}				

			if (ChechCraftIngridients (id, craftTable, multiplier)) {
				
				foreach (CraftRecord craftRecord in craftTable.Where (x => x.item_id == id))
					InventoryDB.inventoryDB.RemoveItem (craftRecord.res_id, craftRecord.res_count * (int)multiplier);

				crafting = Craft (id, craftTime * multiplier, 0f);

				StartCoroutine (crafting);
			} 
			else 
			{
				ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.CraftFail, delegate {
					ErrorDialog.Instance.SetActive(false);
					AdvertiseService.Instance.ShowRewardedVideo(RewardType.ADD_RESOURCES, PLACEMENT_ID);

					DevToDev.CustomEventParams evParams = new DevToDev.CustomEventParams();
					evParams.AddParam("choice", "ads watching");
					evParams.AddParam("level", PlayerStats.CurrentLevel);

					DevToDev.Analytics.CustomEvent("Insufficient resources", evParams);
				});
            }
            
		}

		public IEnumerator Craft(int id, float craftTime, float currentTime = 0f)
		{
			_savedData = new CraftSaveData();
			SetCraft(false);
			this.craftingID = id;

			float start = currentTime / craftTime;

			for (var i = start; i < 1f; i += Time.deltaTime / craftTime) {
				CraftProgress = i;
				craftFill.fillAmount = i;
				craftTextTime.text = ((int)(craftTime * (1f - i))).ToString ();
				yield return null;
			}
			SetCraft(true);
			if (!MySingleton.isMultiplayer) {
				InventoryDB.inventoryDB.AddItem (id, GetArrowsMult (id) * multiplier, true);
			}

			DevToDev.CustomEventParams evParams = new DevToDev.CustomEventParams();
			evParams.AddParam("item", id);
			evParams.AddParam("level", PlayerStats.CurrentLevel);

			DevToDev.Analytics.CustomEvent("Item creation", evParams);

			int deep = GetRecepieDeep(id);

			for (int i = 0; i < multiplier; i++) {
				if (itemCrafted != null)
					itemCrafted (deep);
			}
			SetInfo (id);
			yield return null;

			FinishCraft(id);
			SetInfo(id);
		}

		bool IsArrows(int id)
		{
			return id == 22;
		}

		public void FinishCraftFromServer (ItemDataInfo craftInfo) {
			InventoryDB.inventoryDB.AddItem(craftInfo.itemId , (craftInfo.itemId != 22 ? 1 : ARROWS_COUNT) * NetworkController.Instance.CraftMultipier, true);
		}

		public int GetRecepieDeep (int id, int count = 0)
		{
			var recipies = craftTable.Where(x => x.item_id == id).ToArray();
		
				if (recipies.Length > 0) {
					count++;
				}

			int max = 0;
			foreach (var rep in recipies) {
				var newDeep = GetRecepieDeep (rep.res_id, count);
				max = newDeep > max ? newDeep : max;
			}
			count = max > count ? max : count;

			return count;
		}

		public void Cancel()
		{
			if (MySingleton.isMultiplayer) {
				NetworkController.Instance.BreakCraft ();
			} else {
				GoogleAnalyticsService.SendEvent("Interface", "Craft Cancel " + DB_Core.IdToName(craftingID), "Crafting", 1);
				FinishCraft(craftingID);
				foreach (CraftRecord craftRecord in craftTable.Where (x => x.item_id == craftingID))
					InventoryDB.inventoryDB.AddItem (craftRecord.res_id, craftRecord.res_count * multiplier, true);
            }
		}

		public void CancelCraft (List<ItemDataInfo> breakItems) {
			var craftItemId = NetworkController.Instance.CraftItemId;
			FinishCraft(craftItemId);
			foreach (var item in breakItems) {
				var craftRecord = craftTable.First(rec => rec.item_id == craftItemId && rec.res_id == item.itemId);
				InventoryDB.inventoryDB.AddItem (craftRecord.res_id, craftRecord.res_count * NetworkController.Instance.CraftMultipier, true);
			}
		}


		void RemoveItems (int id, int multiply)
		{
			foreach (var craft in craftTable.Where(x=> x.item_id == id))
				InventoryDB.inventoryDB.RemoveItem(craft.res_id, craft.res_count * multiply);
		}

		public void AddNessesaryItems()
		{
			foreach (var i in craftTable.Where(x => x.item_id == lastSlotID)) {
				var record = InventoryDB.inventoryDB.GetRecord (i.res_id);
				if (i.res_count * multiplier > record.count) {
					InventoryDB.inventoryDB.AddItem (i.res_id, i.res_count - (record.count % i.res_count), true);
				}
			}
			AddMultiplier (0);
		}

		void FinishCraft (int id)
		{
			if (crafting != null) {
				StopCoroutine (crafting);
			}
			crafting = null;
			_savedData = null;
			SetCraft(true);
			if (MySingleton.isMultiplayer) {
				NetworkController.Instance.GetItemData (id);
			}
		}

		public void Skip()
		{
			if (MySingleton.isMultiplayer) {
				NetworkController.Instance.FinishCraft ();
			} else {
				FinishCraft (craftingID);
				InventoryDB.inventoryDB.AddItem (craftingID, (craftingID != 22 ? 1 : ARROWS_COUNT) * multiplier, true);
				SetInfo (lastSlotID);
			}
		}

		public void SkipForGold()
		{
			ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.CraftSkip, () =>
				{
					if (Wallet.Instance.CanBuy(SKIP_CRAFT_GOLD))
					{
						Wallet.Instance.Buy(SKIP_CRAFT_GOLD);
						Skip();
						GoogleAnalyticsService.SendEvent("Buy", "Skip Craft" + DB_Core.IdToName(craftingID), "Crafting", 1);
						ErrorDialog.Instance.SetActive(false);
					} else {
						ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.NotEnoughtMoney);
					}
				}
			);
		}

		public void SkipCraft (int craftId)  {
			FinishCraft(craftId);
		}

		public void SetActive(bool state)
		{
			craftIndicator.gameObject.SetActive(state);
			recepieRoot.gameObject.SetActive(state);
			craftButton.SetActive(state);
		}

		public void SetCraft(bool state)
		{
			craftIndicator.gameObject.SetActive(!state);
			recepieRoot.gameObject.SetActive(state);
			craftButton.SetActive(state);
		}

		void ContinueCraft()
		{
			var network = NetworkController.Instance;
			if (network.ReadyToContinueLastCraft) {
				network.ReadyToContinueLastCraft = false;
				crafting = Craft(network.CraftItemId, network.CraftTime, network.CurrentCraftTime);
				StartCoroutine (crafting);
			}
		}
		#region CookingPot Logic
		private void CookButton(int value)
		{

			int id = value;

			ItemData itemInfo = BalanceManager.GetItemData(id);
			if (ChechCraftIngridients(value, craftTable)) {
				nearestPot.Warm.CurrentValue -= itemInfo.craftTime;

				foreach (CraftRecord craftRecord in craftTable.Where (x => x.item_id == value))
                    InventoryDB.inventoryDB.RemoveItem(craftRecord.res_id, (int)craftRecord.res_count);

				InventoryDB.inventoryDB.AddItem(id , id != 22 ? 1 : ARROWS_COUNT, true);
			} else {
				ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.CraftFail, delegate	{InterfaceController.Instance.SetActiveTab(InterfaceController.Instance.PlayerTabs[3]); ErrorDialog.Instance.SetActive(false); });
			}
			CookingPot.OnCookingTriggerEnter(nearestPot);
		}

		public static CookingPot nearestPot;

		private IEnumerator _updateCooking;

		private IEnumerator UpdateCooking()
		{
			while (true)
			{
				if (nearestPot != null)
					CookingPot.OnCookingTriggerEnter(nearestPot);
				yield return new WaitForSeconds(1);
			}
		}

		private void SetCookingPotTriggerEnter(CookingPot pot)
		{
			nearestPot = pot;
			if (_updateCooking == null)
			{
				_updateCooking = UpdateCooking();
				StartCoroutine(_updateCooking);
			}
		}

		private void SetCookingPotTriggerExit(CookingPot pot)
		{
			if (nearestPot == pot)
				nearestPot = null;
		}
		#endregion

		void OnSaveHandler(int saveID)
		{
			if (_savedData == null) {
				SaveController.instance.WriteKey(SAVE_DATA_KEY, string.Empty, saveID);
				return;
			}
			_savedData.ID = craftingID;
			_savedData.snapshotCraftTime = CraftProgress;
			_savedData.Count = multiplier;

			string data = _savedData.GetXML();

			SaveController.instance.WriteKey(SAVE_DATA_KEY, data, saveID);
		}

		void OnLoadHandler()
		{
			if (MySingleton.isMultiplayer) {
				return;
			}
			string data = SaveController.GetKey<string>(SAVE_DATA_KEY, SaveController.GlobalSaveId);
			if (string.IsNullOrEmpty(data)) {
				Debug.Log("empty str");
				return;
			}
			_savedData = XmlSerial.GetObjectFromXML<CraftSaveData>(data);
			SetInfo(_savedData.ID);
			multiplier = _savedData.Count;

			crafting = Craft(_savedData.ID, craftTime * multiplier, _savedData.snapshotCraftTime * craftTime * multiplier);

			StartCoroutine(crafting);
		}

	}

}
