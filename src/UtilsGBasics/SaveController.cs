/*
 * Keeps numbered save slots as XML files of string keys under persistentDataPath/Saves, each read
 * once and then cached in memory by its path. Awake picks the slot. Start then loads it, unless
 * the game is new, by raising onLoad so listeners read their keys through GetKey. Save writes the
 * save time and then raises onSave and onSaveID so listeners write their own keys, and it runs
 * when the app pauses or quits. Each WriteKey rewrites the whole slot file, so one save rewrites
 * the file once per key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using GALMEZA.Patterns.Base;
using UnityEngine;

/// <summary>
/// The older game's save slots: each slot is a file of keys in persistentDataPath; the game's parts
/// write their keys when the slot is saved (onSave, onSaveID) and read them back when it is loaded (onLoad).
/// </summary>
public class SaveController : MonoBehaviour
{
    private const string SAVE_TIME_KEY = "SaveTime";

    public static SaveController instance;
    public static int GlobalSaveId;

    public static event Action onSave;
    public static event Action<int> onSaveID;
    public static event Action onLoad;

    public List<GameObject> objects = new List<GameObject>();

    private static readonly Dictionary<string, List<SaveKey>> _slots = new Dictionary<string, List<SaveKey>>();

    [Serializable]
    public class SaveKey
    {
        public string Key;
        public string Value;
    }

    private void Awake()
    {
        instance = this;
        // A nonzero GlobalSaveId is static and survives scenes, so an already chosen slot is kept.
        // Otherwise the first free number is taken: with Save1.xml and Save2.xml on disk, the slot
        // becomes 3.
        if (MySingleton.isNewGame && GlobalSaveId == 0)
        {
            GlobalSaveId = 1;
            while (IsSaveExist(GlobalSaveId))
            {
                GlobalSaveId++;
            }
        }
    }

    private void Start()
    {
        if (!MySingleton.isNewGame)
        {
            Load();
        }
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            Save();
        }
    }

    private void OnApplicationQuit()
    {
        Save();
    }

    public void Save()
    {
        // The save time is written before the events are raised, so the slot file exists after any
        // Save even if no listener writes a key.
        WriteKey(SAVE_TIME_KEY, DateTime.Now.ToString(CultureInfo.InvariantCulture), GlobalSaveId);
        if (onSave != null)
        {
            onSave();
        }
        if (onSaveID != null)
        {
            onSaveID(GlobalSaveId);
        }
    }

    public void Load()
    {
        if (onLoad != null)
        {
            onLoad();
        }
    }

    /// <summary>
    /// The player's game ends: over for good drops the slot; otherwise (a respawn) the slot is saved as it is now.
    /// </summary>
    public void GameOver(bool isOver)
    {
        if (isOver)
        {
            DeleteSave(GlobalSaveId);
        }
        else
        {
            Save();
        }
    }

    public static string GetPath()
    {
        return Path.Combine(Application.persistentDataPath, "Saves");
    }

    private static string GetSlotPath(int saveId)
    {
        return Path.Combine(GetPath(), "Save" + saveId + ".xml");
    }

    public static bool IsSaveExist()
    {
        return IsSaveExist(GlobalSaveId);
    }

    public static bool IsSaveExist(int saveId)
    {
        return File.Exists(GetSlotPath(saveId));
    }

    public static void DeleteSave()
    {
        DeleteSave(GlobalSaveId);
    }

    /// <summary>
    /// Drops the slot: its keys and its inventory database.
    /// </summary>
    public static void DeleteSave(int saveId)
    {
        // The cached keys are dropped first, so a later GetSlot reads the disk again rather than
        // returning the deleted keys.
        _slots.Remove(GetSlotPath(saveId));
        if (IsSaveExist(saveId))
        {
            File.Delete(GetSlotPath(saveId));
        }
        if (saveId == GlobalSaveId)
        {
            // Only the slot in play has its inventory database disposed before that database's
            // file is deleted.
            InventoryDB.DisposeInventoryDb();
        }
        File.Delete(DataService.GetPath(InventoryDB.INVENTORY_DB_KEY, saveId.ToString()));
    }

    public static T GetKey<T>(string key, int saveId)
    {
        foreach (var saveKey in GetSlot(saveId))
        {
            if (saveKey.Key == key)
            {
                // Values are stored as invariant-culture text and converted back here. A key that
                // is missing gives default(T), for example 0 for int. Text that cannot convert to
                // T throws.
                return (T)Convert.ChangeType(saveKey.Value, typeof(T), CultureInfo.InvariantCulture);
            }
        }
        return default(T);
    }

    public void WriteKey<T>(string key, T value, int saveId)
    {
        var slot = GetSlot(saveId);
        var text = Convert.ToString(value, CultureInfo.InvariantCulture);
        // Keys are unique within a slot: writing an existing key replaces its value instead of
        // adding a second entry.
        var saveKey = slot.Find(k => k.Key == key);
        if (saveKey == null)
        {
            slot.Add(new SaveKey { Key = key, Value = text });
        }
        else
        {
            saveKey.Value = text;
        }
        XmlSerial.WriteXml(GetSlotPath(saveId), slot, false);
    }

    private static List<SaveKey> GetSlot(int saveId)
    {
        List<SaveKey> slot;
        var path = GetSlotPath(saveId);
        if (!_slots.TryGetValue(path, out slot))
        {
            // A null read result becomes an empty slot, and it is cached even though no file is
            // written until the first WriteKey.
            slot = XmlSerial.ReadXml<List<SaveKey>>(path) ?? new List<SaveKey>();
            _slots[path] = slot;
        }
        return slot;
    }
}
