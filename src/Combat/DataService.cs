using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameItems;
using Newtonsoft.Json;
using SQLite4Unity3d;
using UnityEngine;

/// <summary>
/// A local SQLite database of the older game in persistentDataPath (a copy of the one shipped in the streaming
/// assets when there is one): the player's inventory, the chests and their contents, and the item tables.
/// The item table the game ships as text (Resources "Databases/name") fills the database when it is made.
/// </summary>
public class DataService
{
    private const string SHIPPED_ITEMS = "Databases/";

    private const string INVENTORY_TABLE = "InventoryDB_Record";
    private const string CHEST_TABLE = "ChestDB_Record";
    private const string CHEST_INFO_TABLE = "ChestInfo_Record";

    public static event Action OnAddItems;

    public SQLiteConnection _connection;

    private readonly HashSet<string> _tables = new HashSet<string>();

    public DataService(string databaseName, string saveId)
    {
        var path = GetPath(databaseName, saveId);
        var shipped = Path.Combine(Application.streamingAssetsPath, databaseName);
        var isShipped = File.Exists(shipped);
        var isNew = !File.Exists(path) && !isShipped;
        if (!File.Exists(path) && isShipped)
        {
            File.Copy(shipped, path);
        }
        _connection = new SQLiteConnection(path);
        if (isNew)
        {
            // a database the game does not ship gets the item tables empty, for the server to fill
            _connection.CreateTable<CraftRecord>();
            _connection.CreateTable<ItemDataDB>();
            _connection.CreateTable<BeastRecord>();
            var items = Resources.Load<TextAsset>(SHIPPED_ITEMS + databaseName);
            if (items != null)
            {
                _connection.InsertAll(JsonConvert.DeserializeObject<List<ItemDataDB>>(items.text));
            }
        }
    }

    public static string GetPath(string databaseName, string saveId)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        return Path.Combine(Application.persistentDataPath, databaseName + saveId + ".db");
    }

    /// <summary>
    /// Makes the inventory and chest tables anew and empty (a new game).
    /// </summary>
    public void CreatDatabase()
    {
        foreach (var table in new[] { INVENTORY_TABLE, CHEST_TABLE, CHEST_INFO_TABLE })
        {
            _connection.Execute("drop table if exists \"" + table + "\"");
            _tables.Remove(table);
            EnsureTable(table);
        }
    }

    public void Close()
    {
        _connection.Close();
    }

    public List<T> GetTable<T>() where T : new()
    {
        _connection.CreateTable<T>();
        return _connection.Table<T>().ToList();
    }

    public List<InventoryDB_Record> GetTableData()
    {
        return GetTableDataChest(INVENTORY_TABLE);
    }

    public List<InventoryDB_Record> GetTableDataChest(string tableName)
    {
        EnsureTable(tableName);
        return _connection.Query<InventoryDB_Record>("select * from \"" + tableName + "\"");
    }

    /// <summary>
    /// The player's record of the item; a record of none when the player has never had it.
    /// </summary>
    public InventoryDB_Record GetRecord(int id)
    {
        return Find(INVENTORY_TABLE, id, 0) ?? new InventoryDB_Record { id = id, name = DB_Core.IdToName(id) };
    }

    public void AddItem(int id, int count, bool raiseEvents = false)
    {
        AddCount(INVENTORY_TABLE, id, count, 0);
        if (raiseEvents)
        {
            if (OnAddItems != null)
            {
                OnAddItems();
            }
            GameEvents.EventManager.Instance.OnItemAdded(id);
        }
    }

    public void RemoveItem(int id, int count)
    {
        AddCount(INVENTORY_TABLE, id, -count, 0);
    }

    public void ChangeItem(InventoryDB_Record record)
    {
        EnsureTable(INVENTORY_TABLE);
        _connection.Execute("update \"" + INVENTORY_TABLE + "\" set count = ?, name = ?, durability = ? where id = ? and handlerId = 0",
            record.count, record.name, record.durability, record.id);
    }

    public void SetDurability(int id, int durability)
    {
        var record = GetRecord(id);
        record.durability = durability;
        ChangeItem(record);
    }

    /// <summary>
    /// A chest placed in the world: its id and how many items it holds.
    /// </summary>
    public void AddChestDB(int chestId, int capacity)
    {
        Insert(CHEST_INFO_TABLE, new InventoryDB_Record { id = chestId, count = capacity, name = "Chest" });
    }

    public void AddItemToChest(int id, int count, int chestId)
    {
        AddCount(CHEST_TABLE, id, count, chestId);
    }

    private void AddCount(string table, int id, int count, int handlerId)
    {
        var record = Find(table, id, handlerId);
        if (record == null)
        {
            Insert(table, new InventoryDB_Record { id = id, count = count, name = DB_Core.IdToName(id), handlerId = handlerId });
            return;
        }
        _connection.Execute("update \"" + table + "\" set count = ? where id = ? and handlerId = ?", record.count + count, id, handlerId);
    }

    private InventoryDB_Record Find(string table, int id, int handlerId)
    {
        EnsureTable(table);
        return _connection.Query<InventoryDB_Record>("select * from \"" + table + "\" where id = ? and handlerId = ?", id, handlerId).FirstOrDefault();
    }

    private void Insert(string table, InventoryDB_Record record)
    {
        EnsureTable(table);
        _connection.Execute("insert into \"" + table + "\" (id, count, name, durability, handlerId) values (?, ?, ?, ?, ?)",
            record.id, record.count, record.name, record.durability, record.handlerId);
    }

    private void EnsureTable(string table)
    {
        if (_tables.Add(table))
        {
            _connection.Execute("create table if not exists \"" + table + "\" (id integer, count integer, name varchar, durability integer, handlerId integer)");
        }
    }
}
