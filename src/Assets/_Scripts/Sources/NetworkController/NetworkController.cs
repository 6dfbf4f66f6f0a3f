/*
 * Keeps the data exchanged with the game server and applies server replies to the game once a
 * frame. The login and craft requests clear the flag that marks their answer, then send commands
 * through RatingSever. Update polls that connection so replies arrive, then HandOnReplies takes
 * each set flag, clears it and passes its data on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GALMEZA.Patterns;
using GameItems;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Связь со старым игровым сервером: учётная запись и персонаж, ремесло, объекты сцены, рейтинги.
/// Команды отправляются через RatingSever; их ответы заполняют поля контроллера.
/// Адрес сервера -- в файле gameserver.json в persistentDataPath: {"ip": "...", "port": "..."}.
/// </summary>
public class NetworkController : SingletonMonoBehaviour<NetworkController>
{
    private const string SERVER_CONFIG_FILE = "gameserver.json";

    /// <summary>
    /// Sent with the login request and with the craft, break and finish commands.
    /// </summary>
    public static string DeviceIdentifier
    {
        get { return SystemInfo.deviceUniqueIdentifier; }
    }

    public ServerConnection RatingSever = new ServerConnection();

    #region Account and person
    public AccountInfo AccountInfo = new AccountInfo { accountName = string.Empty, accountUid = string.Empty };
    public long AccountId;
    public string AccountToken;
    public bool AccountTokenReady;
    public bool AccountsDroped;
    public string PersonToken;
    public bool PersonTokenReady;
    public long PersonId;
    #endregion

    public bool RatingSaved;

    #region Craft
    public List<CraftRecord> CraftRecords = new List<CraftRecord>();
    public bool CraftRecordReady;
    public int CraftItemId;
    public int CraftMultipier;
    public int CraftTime;
    public float CurrentCraftTime;
    public bool ReadyToContinueLastCraft;
    public long ItemDataId;
    public List<ItemData> ChangedCraftItems = new List<ItemData>();
    public bool ReadyToStartCraft;
    public ItemDataInfo CraftedItem;
    public bool ItemCrafted;
    public int SkippedCraftItemId;
    public bool CraftItemSkipped;
    public List<ItemDataInfo> BreakCraftItems = new List<ItemDataInfo>();
    public bool ReadyToBreakCraft;
    public int EnableWorkbenches;
    public bool WorkbenchesVerified;
    #endregion

    #region Balance
    public List<BalanceManager.Resource> SourceList;
    public bool SourceListReady;
    public List<BalanceManager.Resource> ShopList;
    public bool ShopListReady;
    #endregion

    /// <summary>
    /// Объекты сцены, сохранённые на сервере
    /// </summary>
    public List<LocationListItem> EnvironmentList = new List<LocationListItem>();

    private void Update()
    {
        // Polling first lets replies read this frame be applied in the same frame.
        RatingSever.Poll();
        HandOnReplies();
    }

    /// <summary>
    /// Ответы сервера -- в игру: рецепты в базу ремесла, источники и магазин в баланс, шаги ремесла в CraftManager
    /// </summary>
    private void HandOnReplies()
    {
        if (CraftRecordReady)
        {
            // Each flag is cleared before its data is used, so one reply is applied only once.
            CraftRecordReady = false;
            Singleton<InventoryDB>.Instance.PopulateNewCraftDBFromServer(CraftRecords);
        }
        if (SourceListReady)
        {
            SourceListReady = false;
            BalanceManager.SourceBalance = SourceList;
        }
        if (ShopListReady)
        {
            ShopListReady = false;
            BalanceManager.ShopBalance = ShopList;
        }

        CraftManager craft = CraftManager.instance;
        // Without a CraftManager the craft flags below stay set and are handled on a later frame
        // once one exists.
        if (!craft)
        {
            return;
        }
        if (ReadyToStartCraft)
        {
            ReadyToStartCraft = false;
            foreach (ItemData item in ChangedCraftItems)
            {
                SetInventoryCount(item.id, item.stackCount);
            }
            craft.ContinueCraft(CraftItemId, CraftMultipier, CraftTime, 0f);
        }
        if (CraftItemSkipped)
        {
            CraftItemSkipped = false;
            craft.SkipCraft(SkippedCraftItemId);
        }
        if (ItemCrafted)
        {
            ItemCrafted = false;
            craft.FinishCraftFromServer(CraftedItem);
        }
        if (ReadyToBreakCraft)
        {
            ReadyToBreakCraft = false;
            craft.CancelCraft(BreakCraftItems);
        }
    }

    /// <summary>
    /// Столько предметов, сколько их у персонажа на сервере
    /// </summary>
    private static void SetInventoryCount(int itemId, int count)
    {
        // A server count of 5 with 3 held adds 2, with 7 held removes 2, and equal counts change
        // nothing.
        int difference = count - InventoryDB.inventoryDB.GetRecord(itemId).count;
        if (difference > 0)
        {
            InventoryDB.inventoryDB.AddItem(itemId, difference, true);
        }
        else if (difference < 0)
        {
            InventoryDB.inventoryDB.RemoveItem(itemId, -difference);
        }
    }

    protected override void OnReleaseResource()
    {
        // Closing drops the socket, the waiting commands and any partly received data.
        RatingSever.Close();
    }

    /// <summary>
    /// Подключение к серверу по адресу из настроек
    /// </summary>
    public void RatingConnect()
    {
        // A missing file only logs a warning and leaves the controller unconnected.
        string configPath = Path.Combine(Application.persistentDataPath, SERVER_CONFIG_FILE);
        if (!File.Exists(configPath))
        {
            Debug.LogWarning("No game server is set: " + configPath + " is missing");
            return;
        }
        try
        {
            // Bad JSON, a missing ip or port key, or a port that is not a number all land in the
            // catch; failed connections are handled inside Connect.
            var config = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(configPath));
            RatingSever.Connect(config["ip"], int.Parse(config["port"]));
        }
        catch (Exception e)
        {
            Debug.LogError("Failed to read " + SERVER_CONFIG_FILE + " " + e);
        }
    }

    /// <summary>
    /// Вход на сервер с этого устройства: сервер отвечает токеном аккаунта (новый аккаунт, если устройство ему неизвестно)
    /// </summary>
    public void Authorization()
    {
        // Without a connection nothing is sent, because SendCommand would throw.
        if (!RatingSever.IsConnected)
        {
            Debug.LogWarning("Authorization: not connected to the game server");
            return;
        }
        // Cleared first so a token left from an earlier login is not taken as this one's answer.
        AccountTokenReady = false;
        RatingSever.SendCommand(new CmdCreateNewAccount().Data(AccountInfo.accountName, AccountInfo.accountLogin, AccountInfo.accountPassword,
            AccountInfo.accountEMail, AccountInfo.accountPhone, AccountInfo.accountUid, 0, DeviceIdentifier));
    }

    /// <summary>
    /// Requires a connection: this sends without checking, and sending throws when there is none.
    /// </summary>
    public void DoCraft(int craftId, int count)
    {
        ReadyToStartCraft = false;
        // The ingredient check is sent before the craft itself, and the server answers them in
        // that order.
        RatingSever.SendCommand(new CmdVerifyCraftIngridients().Data(PersonToken, DeviceIdentifier, craftId, count, EnableWorkbenches));
        RatingSever.SendCommand(new CmdDoCraft().Data(PersonToken, DeviceIdentifier, craftId, count));
    }

    public void BreakCraft()
    {
        ReadyToBreakCraft = false;
        RatingSever.SendCommand(new CmdBreakCraft().Data(PersonToken, DeviceIdentifier));
    }

    public void FinishCraft()
    {
        CraftItemSkipped = false;
        RatingSever.SendCommand(new CmdFinishCraft().Data(PersonToken, DeviceIdentifier));
    }

    /// <summary>
    /// Конец ремесла: сервер завершает его и отвечает данными созданного предмета (itemId -- что создавалось)
    /// </summary>
    public void GetItemData(int itemId)
    {
        // Cleared first so the craft is not finished again from an earlier reply.
        ItemCrafted = false;
        RatingSever.SendCommand(new CmdEndCraft().Data());
    }

    public void PopulateEnvironmentList(LocationListItem[] items)
    {
        // Replaces the list with a copy of the given array.
        EnvironmentList = new List<LocationListItem>(items);
    }

    public LocationListItem GetItemByObjectId(long objectId)
    {
        // The first entry with that objectId, or the default value when none matches.
        return EnvironmentList.Find(item => item.objectId == objectId);
    }
}
