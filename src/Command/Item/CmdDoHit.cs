/*
 * Sends "doHit" for the object id given to Data, along with the person's token and device id. The
 * reply is parsed into DoHitInfo entries describing the hit item's count, durability, place, slot,
 * chest and person.
 */
using UnityEngine;

[System.Serializable]
public class DoHitInfo
{
    public long itemDataId;
    public int count;
    public int durability;
    public int placeId;
    public int slot;
    public int itemId;
    //Данные ящика
    public int chestId;
    public int chestExtId;
    public long personId;
}

[System.Serializable]
public class DoHitInfoView
{
    public string cmd;
    public DoHitInfo[] data;
}

/// <summary>
/// Удар по предмету.
/// </summary>
public class CmdDoHit : CommandProcessor
{
    public string personToken;
    public string personDeviceId;
    public long objectId;

    public override bool ProcessCommand(string str)
    {
        var Networker = NetworkController.Instance;
        DoHitInfoView data = JsonUtility.FromJson<DoHitInfoView>(str);

        // A parsed reply is reported as handled. The loop changes no NetworkController state.
        if (data != null)
        {
            foreach (DoHitInfo info in data.data)
            {
                DoHitInfo hitInfo = info;
            }

            return true;
        }
        return false;
    }

    public CmdDoHit Data(string token, string deviceId, long objectId)
    {
        CommandName = "doHit";
        personToken = token;
        personDeviceId = deviceId;
        this.objectId = objectId;
        return this;
    }
}
