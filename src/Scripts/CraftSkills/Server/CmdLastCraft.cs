/*
 * Reads the server's record of the player's last craft into NetworkController, including item,
 * multiplier and timing, and flags it as resumable when an item id is present. Data prepares the
 * request.
 */
using UnityEngine;

[System.Serializable]
public class LastCraftInfo
{
    public int itemId;
    public int count;
    public int craftTime;
    public int curTime;
}

[System.Serializable]
public class LastCraftInfoView
{
    public string cmd;
    public LastCraftInfo[] data;
}

public class CmdLastCraft : CommandProcessor
{
    public string personToken;
    public string personDeviceId;

    public CmdLastCraft() { }

    public override bool ProcessCommand(string str)
	{
		NetworkController ntc = NetworkController.Instance;
		LastCraftInfoView lastCraftInfoView = JsonUtility.FromJson<LastCraftInfoView>(str);
		if (lastCraftInfoView != null)
		{
			foreach (LastCraftInfo info in lastCraftInfoView.data)
			{
                ntc.CraftItemId = info.itemId;
                ntc.CraftMultipier = info.count;
                ntc.CraftTime = info.craftTime;
                // curTime is scaled by 0.001, so 2500 becomes 2.5, while craftTime is copied
                // unscaled.
                ntc.CurrentCraftTime = (float)info.curTime * 0.001f;

                // An item id of 0 leaves the flag unchanged; this method never sets it back to
                // false.
                if (info.itemId != 0)
                    ntc.ReadyToContinueLastCraft = true;
			}

			return true;
		}

		return false;
	}

    public CmdLastCraft Data(string token, string deviceId)
    {
        CommandName = "lastCraft";
        personToken = token;
        personDeviceId = deviceId;

        return this;
    }
}
