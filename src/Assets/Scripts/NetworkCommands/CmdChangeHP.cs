/*
 * Sends a changeHp request that names an object by type and id along with its new hp. On reply it
 * looks up the affected objects through NetworkController.GetItemByObjectId.
 */
using System;
using UnityEngine;
[System.Serializable]
public class ChangeHPView
{
    public string cmd;
    public ObjectInfo[] data;
}

public class CmdChangeHP : CommandProcessor
{
    public string personToken;
    public string personDeviceId;

    public float hp;
    public short objectType;
    public long objectId;

    public override bool ProcessCommand(string str)
    {
        NetworkController nController =
            NetworkController.Instance;
        // The reply's entries carry object ids; only parsing decides the return value.
        var changeHp = JsonUtility.FromJson<ChangeHPView>(str);
        if (changeHp != null)
        {
            var item = nController.GetItemByObjectId(objectId);
            foreach (var objectInfo in changeHp.data)
            {
                item = nController.GetItemByObjectId(objectInfo.objectId);
            }
            // Returns true whenever the reply parses, even one with no entries.
            return true;
        }
        return false;
    }

    public CmdChangeHP Data(
        string token,
        string deviceId,
        float hp,
        short objectType,
        long objectId
        )
    {
        CommandName = "changeHp";
        personToken = token;
        personDeviceId = deviceId;
        this.hp = hp;
        this.objectType = objectType;
        this.objectId = objectId;
        return this;
    }
}
