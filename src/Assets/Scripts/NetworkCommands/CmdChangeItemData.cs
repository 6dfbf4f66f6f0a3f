/*
 * Sends a changeItemData request describing one inventory item, and accepts a reply that lists
 * item data ids.
 */
using System;
using UnityEngine;
[System.Serializable]
public class ChangeItemInfo
{
    public long itemDataId;
}

[System.Serializable]
public class ChangeItemInfoView
{
    public string cmd;
    public ChangeItemInfo[] data;
}

public class CmdChangeItemData : CommandProcessor
{
    public string personToken;
    public string personDeviceId;

    public long itemDataId;
    public int count;
    public int durability;
    public int placeId;
    public int slot;
    public int itemId;
    public int chestId;
    public int chestExtId;

    public override bool ProcessCommand(string str)
    {
        NetworkController nController = NetworkController.Instance;

        var changeItemResult = JsonUtility.FromJson<ChangeItemInfoView>(str);
        if (changeItemResult != null)
        {
            foreach (var changeItemInfo in changeItemResult.data)
            {
                long recivedItemId = changeItemInfo.itemDataId;
            }

            // Any parsed reply returns true, whatever ids it holds.
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only count and id come from itemData; itemDataId, durability, placeId, slot, chestId and
    /// chestExtId are all set to 0.
    /// </summary>
    public CmdChangeItemData Data(string token, string deviceId, GameItems.ItemData itemData)
    {
        CommandName = "changeItemData";
        personToken = token;
        personDeviceId = deviceId;
        itemDataId = 0;
        count = itemData.count;
        durability = 0;
        placeId = 0;
        slot = 0;
        itemId = itemData.id;
        chestId = 0;
        chestExtId = 0;
        return this;
    }
}
