/*
 * Looks up item and animal records in the InventoryDB tables, and holds the shop and item-source
 * balance lists. Each list is read from an XML file in persistent data or, failing that, loaded by
 * a coroutine from streaming assets. Lookups by source id or name go through SourceBalance, so
 * they return null until that list is present. Extension methods turn drop descriptions and
 * inventory records into Item objects, and the Drops conversion resolves ids by item name. The
 * nested serializable classes are the shapes the XML and tables are read into.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using GALMEZA.Patterns;
using GameItems;
using GALMEZA.Patterns.Base;

public static class BalanceManager
{
   
    /// <summary>
    /// Fetches the whole ItemDataDB table into a list on every call and scans it in order,
    /// returning the first record with a matching id. A missing id logs an error and returns null.
    /// </summary>
    public static ItemData GetItemData(int id)
    {
        List<ItemDataDB> temp = InventoryDB.itemsDB.GetTable<ItemDataDB>().ToList();
        foreach (ItemDataDB record in temp)
        {
            if (record.id == id)
            {
                return record;
            }
        }
        Debug.LogError("itemdataDB table Doesnt contains item by id: " + id);
        return null;
    }

    /// <summary>
    /// Пробрасывание к оригинальной функции.
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public static ItemData GetItemData(AllItems item)
    {
        return GetItemData((int)item);
    }

    /// <summary>
    /// Copies name, count and id from each record and sets rate to 1. The output keeps the input
    /// order, and an empty list gives an empty list.
    /// </summary>
    public static List<Item> ToItems(this List<InventoryDB_Record> drops)
    {
        Item[] temp = new Item[drops.Count];
        for (int i = 0; i < drops.Count; i++)
        {
            Item item = new Item();
            item.name = drops[i].name;
            item.count = drops[i].count;
            item.id = drops[i].id;
            item.rate = 1f;
            temp[i] = item;
        }
        return temp.ToList();
    }

    /// <summary>
    /// Only GetAnimalData assigns the backing list, so this stays null until that method has run at
    /// least once.
    /// </summary>
    public static List<BeastRecord> animalsDB
    {
        get
        {
            return _animalsDb;
        }
    }
    static List<BeastRecord> _animalsDb;

    public static BeastRecord GetAnimalData(int id)
    {
        // Reloads the table into the shared field on each call, which is what keeps animalsDB
        // filled.
        _animalsDb = InventoryDB.itemsDB.GetTable<BeastRecord>();
        foreach (BeastRecord record in _animalsDb)
        {
            if (id == record.id)
            {
                return record;
            }
        }
        Debug.LogError("AnimalDb Doesnt contains animal by id: " + id);
        return null;
    }

    /// <summary>
    /// Each element goes through the implicit Drops-to-Item conversion, so ids are resolved from
    /// item names.
    /// </summary>
    public static Item[] ToItems(this Drops[] drops)
    {
        Item[] temp = new Item[drops.Length];
        for (int i = 0; i < drops.Length; i++)
        {
            temp[i] = drops[i];
        }
        return temp;
    }

    public static Item[] ToItems(this List<Drops> drops)
    {
        Item[] temp = new Item[drops.Count];
        for (int i = 0; i < drops.Count; i++)
        {
            temp[i] = drops[i];
        }
        return temp;
    }

    public static List<Resource> ShopBalance
    {
        get
        {
            // A cached list is returned as is; otherwise the persistent copy is tried before the
            // bundled one.
            if (_shopBalance != null)
                return _shopBalance;
            var local_ShopBalance = XmlSerial.ReadXml<List<Resource>>(Application.persistentDataPath + "/_shop.xml");
            if (local_ShopBalance != null && local_ShopBalance.Count > 0)
            {
                _shopBalance = local_ShopBalance;
            }
            else
            {
                // The streaming-assets copy loads in a coroutine, so this call may still return
                // null and the list appears once the callback runs. No enumerator is kept here, so
                // each read made while the list is null starts another load.
                ContentManager.Instance.StartCoroutine(Base.GetFileInStreamingAssets(Application.streamingAssetsPath + "/_shop.xml", (data) =>
                {
                    _shopBalance = XmlSerial.GetObjectFromXML<List<Resource>>(data);
                }));
                // The warning fires only when the persistent file parsed to an empty list, not
                // when it was missing.
                if (local_ShopBalance != null && local_ShopBalance.Count == 0)
                {
                    Debug.LogWarning("ShopBalance not found");
                }
            }

            return _shopBalance;
        }
        set
        {
            // Outside multiplayer the assignment is ignored and the loaded list stays.
            if (MySingleton.isMultiplayer)
                _shopBalance = value;

        }
    }


    public static List<Resource> SourceBalance
    {
        get
        {
            if (_sourceBalance != null)
            {
                return _sourceBalance;
            }
            var local_ItemSources = XmlSerial.ReadXml<List<Resource>>(Application.persistentDataPath + "/_ItemSources");
            if (local_ItemSources != null && local_ItemSources.Count > 0)
            {
                _sourceBalance = local_ItemSources;
            }
            else
            {
                // The stored enumerator means the streaming-assets load starts at most once. It is
                // never reset, so later reads made while the list is still null wait on that same
                // load rather than starting a new one.
                if (sourceBalanceEnuml == null)
                {
                    Debug.Log("sourceBalanceEnuml");

                    sourceBalanceEnuml = Base.GetFileInStreamingAssets(Application.streamingAssetsPath + "/_ItemSources", (data) =>
                    {
                        Debug.Log("_sourceBalance");

                        _sourceBalance = XmlSerial.GetObjectFromXML<List<Resource>>(data);
                    });
                    ContentManager.Instance.StartCoroutine(sourceBalanceEnuml);
                }

                if (local_ItemSources != null && local_ItemSources.Count == 0)
                {
                    Debug.LogWarning("ItemSources not found");
                }
            }
            return _sourceBalance;
        }
        set
        {
            if (MySingleton.isMultiplayer)
                _sourceBalance = value;
        }
    }


    static IEnumerator sourceBalanceEnuml;

    private static List<Resource> _shopBalance = null;

    private static List<Resource> _sourceBalance;

    /// <summary>
    /// Returns null while SourceBalance is still loading, but throws when the list is present and
    /// holds no entry with this id.
    /// </summary>
    public static Resource GetItemRes(int sourceId)
    {
        
        List<Resource> balance = SourceBalance;
        if (balance == null)
            return null;
        Resource res = balance.FirstOrDefault((x) => { return (x.Id == sourceId); });
        if (res == null)
        {
            Debug.Log("sourceId");
            throw new Exception(string.Format("[Balance Manager] Cant find source with ID = " + sourceId));
        }
        return res;

    }

    public static Resource GetItemRes(string sourceName)
    {
            // Spaces are stripped before the exact, case-sensitive match on Name, e.g. "Oak Tree"
            // becomes "OakTree".
            sourceName = new string(sourceName.Where(ch => ch != ' ').ToArray()); //убираем пробелы
        // A null or empty list gives null instead of the exception below, and null entries are
        // skipped in the search.
        if  (SourceBalance == null || SourceBalance.Count == 0)
        {
            Debug.Log("sourceName");
            return null;
        }
        Resource res = SourceBalance.FirstOrDefault(x => x != null && x.Name == sourceName);
        if (res == null)
        {
          
            throw new Exception(string.Format("[Balance Manager] Cant find source with NAME = " + sourceName));
        }
        return res;
    }


    [Serializable]
    [SerializeField]
    public class Resource
    {
        public int Id;
        public string Name = "name";
        public string LocalizationKey = string.Empty;
        public string Type = "Tree";
        public int HP = 100;
        public int DropPeriod = 20;
        public int DropsPerObj = 5;

        public List<Drops> files = new List<Drops>();
        public Boolean AddMultiplierToName;
        public int AddType;
        public Resource()
        {

        }

        public override string ToString()
        {
            return string.Format("ID {0}, NAME {1}, HP {2}", Id, Name, HP);
        }

    }
    [Serializable]
    [SerializeField]
    public class Drops
    {


        public int Cnt;
        public string Item = "Cane";
        public float Percent = 1f;

        public Drops() { }

        public static Item[] getItems(BalanceManager.Drops[] drops)
        {
            Item[] temp = new Item[drops.Length];
            for (int i = 0; i < drops.Length; i++)
            {
                temp[i] = drops[i];
            }
            return temp;
        }

        /// <summary>
        /// Maps Item to name, Cnt to count and Percent to rate, and looks up the id from the item
        /// name through DB_Core.
        /// </summary>
        public static implicit operator Item(BalanceManager.Drops drops)
        {
            Item item = new Item();
            item.name = drops.Item;
            item.count = drops.Cnt;
            item.id = GameItems.DB_Core.NameToId(drops.Item);
            item.rate = drops.Percent;
            return item;
        }
    }
    [Serializable]
    public class DatabaseStuct
    {
        public string tableName = "test";
        public List<Fields> fields = new List<Fields>();

        public DatabaseStuct()
        {
        }

        public DatabaseStuct(string tablename)
        {
            tableName = tablename;
        }
    }

    [Serializable]
    public class Fields
    {
        public int id = 0;
        public string name = "test";
        public int count = 1;

        public Fields()
        {
        }

        public override string ToString()
        {
            return string.Format("id = {0} , name = {1} ,count = {2}", id, name, count);
        }
    }
}
