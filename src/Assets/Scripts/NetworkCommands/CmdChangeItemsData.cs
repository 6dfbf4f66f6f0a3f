/*
 * Sends a changeItemsData request holding a batch of item records, and treats any parsed reply,
 * which lists item data ids, as success.
 */
using System;
using UnityEngine; 

[System.Serializable]
public class ChangeItemsInfo
{
    public long itemDataId;
}


[System.Serializable]
public class ChangeItemsInfoView
{
    public string cmd;
    public ChangeItemsInfo[] data;
}

public class CmdChangeItemsData : CommandProcessor
{
    public string personToken;
    public string personDeviceId;

    public ItemDataInfo[] itemDataList;

    public override bool ProcessCommand(string str)
    {
        var changeItemResult = JsonUtility.FromJson<ChangeItemsInfoView>(str);
        if(changeItemResult != null)
        {
            foreach (var changeItemInfo in changeItemResult.data)
            {
                long recivedItemId = changeItemInfo.itemDataId;
            }
 
            return true;
        }
        return false;
    }

    public CmdChangeItemsData Data(string token, string deviceId, ItemDataInfo[] items)
    {
        CommandName = "changeItemsData";
        personToken = token;
        personDeviceId = deviceId;

        // The caller's array itself is stored, not a copy, so later edits to its elements show
        // through itemDataList.
        itemDataList = items;

        return this;
    }
}
