/*
 * Sends "deleteItemData" for the item-data id given to Data, with the person's token and device
 * id. Any parsed reply returns true.
 */
using UnityEngine;

[System.Serializable]
public class DeleteItemDataInfo
{
    public long objectId;
}

[System.Serializable]
public class DeleteItemDataInfoView
{
    public string cmd;
    public DeleteItemDataInfo[] data;
}

/// <summary>
/// Удалить данные предмета
/// </summary>
public class CmdDeleteItemData : CommandProcessor
{
    public string personToken;
    public string personDeviceId;
    public long itemDataId;

    public override bool ProcessCommand(string str)
    {
        var Networker = NetworkController.Instance;
        DeleteItemDataInfoView data = JsonUtility.FromJson<DeleteItemDataInfoView>(str);

        if (data != null)
        {
            foreach (DeleteItemDataInfo info in data.data)
            {
                // The request field is itemDataId, but the reply entries carry the id as objectId,
                // and it is only read into a local.
                long idObject = info.objectId;
            }

            return true;
        }
        return false;
    }

    public CmdDeleteItemData Data(string token, string deviceId,  long itemDataId)
    {
        CommandName = "deleteItemData";
        personToken = token;
        personDeviceId = deviceId;
        this.itemDataId = itemDataId;
        return this;
    }
}
