/*
 * Sends "deleteLocation" for the object id stored by Data, with the person's token and device id.
 * The reply lists object ids, and the method returns true whenever it parses.
 */
using UnityEngine;

[System.Serializable]
public class DeleteLocationInfo
{
    public long objectId;
}

[System.Serializable]
public class DeleteLocationInfoView
{
    public string cmd;
    public DeleteLocationInfo[] data;
}

/// <summary>
/// Удалить объект со сцены
/// </summary>
public class CmdDeleteLocation : CommandProcessor
{
    public string personToken;
    public string personDeviceId;
    public long objectId;

    public override bool ProcessCommand(string str)
    {
        var Networker = NetworkController.Instance;
        DeleteLocationInfoView data = JsonUtility.FromJson<DeleteLocationInfoView>(str);

        if (data != null)
        {
            // Each objectId is only read into a local, so this handler leaves NetworkController
            // unchanged.
            foreach (DeleteLocationInfo info in data.data)
            {
                long idObject = info.objectId;
            }

            return true;
        }
        return false;
    }

    public CmdDeleteLocation Data(string token, string deviceId, long objectId)
    {
        CommandName = "deleteLocation";
        personToken = token;
        personDeviceId = deviceId;
        this.objectId = objectId;
        return this;
    }
}
