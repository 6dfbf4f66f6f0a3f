/*
 * Applies a JSON stats reply to the PlayerStats singleton, setting health, food, warmth, water and
 * stamina. Data prepares the request with token, device id and command name.
 */
using UnityEngine;

[System.Serializable]
public class GetStatsInfo
{
	public float health;
	public float eat;
	public float warm;
	public float water;
	public long saveTime;
	public float personLevel;
	public float stamina;
	public long personId;
}

[System.Serializable]
public class GetStatsInfoView
{
    public string cmd;
    public GetStatsInfo[] data;
}

public class CmdGetStats : CommandProcessor
{
    public string personToken;
    public string personDeviceId;

    public CmdGetStats() { }

	public override bool ProcessCommand(string str)
	{
		NetworkController ntc = NetworkController.Instance;
		GetStatsInfoView statsInfoView = JsonUtility.FromJson<GetStatsInfoView>(str);
		if (statsInfoView != null)
		{
			// Every entry writes to the same PlayerStats instance, so with several entries the
			// last one wins; saveTime, personLevel and personId are parsed but not applied here.
			foreach (GetStatsInfo info in statsInfoView.data)
			{
				PlayerStats ps = PlayerStats.instance; 

				ps.Health.CurrentValue = info.health; 
				ps.Eat.CurrentValue = info.eat; 
				ps.Warm.CurrentValue = info.warm; 
				ps.Water.CurrentValue = info.water; 
				ps.stamina_Level = info.stamina;
			}

			// Returns true even when the array is empty and nothing changed.
			return true;
		}
		return false;
	}

    public CmdGetStats Data(string token, string deviceId)
    {
        CommandName = "getStats";
        personToken = token;
        personDeviceId = deviceId;

        return this;
    }
}
