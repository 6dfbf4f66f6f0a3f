/*
 * Handles the "finishCraft" reply by recording the item's id on NetworkController and then raising
 * CraftItemSkipped for other code to poll.
 */
using UnityEngine;

[System.Serializable]
public class FinishCraftInfo
{
    public int itemId;
}

[System.Serializable]
public class FinishCraftInfoView
{
    public string cmd;
    public FinishCraftInfo[] data;
}

/// <summary>
/// Завершить создание предмета
/// </summary>
public class CmdFinishCraft : CommandProcessor
{
    public string personToken;
    public string personDeviceId;

    public override bool ProcessCommand(string str)
    {
        var Networker = NetworkController.Instance;
        FinishCraftInfoView data = JsonUtility.FromJson<FinishCraftInfoView>(str);

        if (data != null)
        {
            // Each entry overwrites SkippedCraftItemId, so with several entries only the last
            // itemId remains. With none, the previous value stays.
            foreach (FinishCraftInfo info in data.data)
            {
                Networker.SkippedCraftItemId = info.itemId;
            }
            // Set after the loop, so it is raised even for an empty data array.
            Networker.CraftItemSkipped = true;
            return true;
        }
        return false;
    }

    public CmdFinishCraft Data(string token, string deviceId)
    {
        CommandName = "finishCraft";
        personToken = token;
        personDeviceId = deviceId;
        return this;
    }
}
