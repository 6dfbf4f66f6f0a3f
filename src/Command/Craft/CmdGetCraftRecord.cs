/*
 * Loads the craft recipe table. Each "getCraftRecord" entry is copied into a CraftRecord, the new
 * list replaces NetworkController.CraftRecords, and CraftRecordReady signals that it is filled.
 */
using GameItems;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CraftItem
{
    public int craftId;
    public int item_id;
    public int res_id;
    public int res_count;
    public int player_level;
    public int item_group;
    public int group_level;
    public long dateUpdated;
    public int timer;
}

[System.Serializable]
public class CraftItemView
{
    public string cmd;
    public CraftItem[] data;
}

public class CmdGetCraftRecord : CommandProcessor
{
    public string personToken;
    public string personDeviceId;

    public override bool ProcessCommand(string str)
    {
        var Networker = NetworkController.Instance;
        CraftItemView data = JsonUtility.FromJson<CraftItemView>(str);

        if (data != null)
        {
            List<CraftRecord> item = new List<CraftRecord> { };

            foreach (CraftItem info in data.data)
            {
                CraftRecord items = new CraftRecord();
                items.item_id = info.item_id;
                items.res_id = info.res_id;
                items.res_count = info.res_count;
                items.player_level = info.player_level;
                // The casts to byte keep only the low 8 bits in the default unchecked context, so
                // a group value of 300 becomes 44.
                items.item_group = (byte) info.item_group;
                items.group_level = (byte) info.group_level;

                item.Add(items);
            }

            // Clear empties the old list object before the reference is replaced, so any other
            // holder of that old list sees it empty.
            Networker.CraftRecords.Clear();
            Networker.CraftRecords = item;
            Networker.CraftRecordReady = true;
            return true;
        }
        return false;
    }

    public CmdGetCraftRecord Data(string token, string deviceId)
    {
        CommandName = "getCraftRecord";
        personToken = token;
        personDeviceId = deviceId;
        return this;
    }
}
