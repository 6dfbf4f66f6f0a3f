/*
 * Converts a server JSON reply describing harvestable sources into BalanceManager.Resource objects
 * stored as NetworkController.SourceList. Each source carries its HP, drop timing and drop table.
 * The serializable classes mirror the reply so JsonUtility can fill them, and Data records the
 * token, device id and command name for the outgoing request. Unlike the shop reply, every source
 * field maps directly onto Resource without casts.
 */
using UnityEngine;

[System.Serializable]
public class SourceDropInfo
{
	public int sourceId;
	public string itemName;
	public int dropCnt;
	public float dropPercent;
}

[System.Serializable]
public class SourceInfo
{
    public int sourceId;
    public string sourceName;
    public string sourceType;
    public int sourceHp;
    public int sourceDropPeriod;
    public int sourceDropsPerObj;

	public SourceDropInfo[] sourceDrop;
}

[System.Serializable]
public class SourceInfoView
{
    public string cmd;
    public SourceInfo[] data;
}

public class CmdGetSource : CommandProcessor
{
    public string personToken;
    public string personDeviceId;

	public CmdGetSource() { }

    public override bool ProcessCommand(string str)
    {
        NetworkController ntc = NetworkController.Instance;
        SourceInfoView sourceInfo = JsonUtility.FromJson<SourceInfoView>(str); 
        if (sourceInfo != null)
        {
            var sourceList = new System.Collections.Generic.List<BalanceManager.Resource>();
            foreach (SourceInfo info in sourceInfo.data)
            {
                var dropList = new System.Collections.Generic.List<BalanceManager.Drops>();
				// A source without a drop array still gets an empty list, so files is never null
				// for entries built here.
				if (info.sourceDrop != null)
				{
					foreach (SourceDropInfo drops in info.sourceDrop)
					{
						var dropInfo =
							new BalanceManager.Drops
							{
								Cnt = drops.dropCnt,
								Item = drops.itemName,
								Percent = drops.dropPercent
							};

						dropList.Add(dropInfo);
					}
				}

                // The sourceId inside each SourceDropInfo is not copied; a drop belongs to its
                // source only through its position in that source's array.
                var sourceObj =
                    new BalanceManager.Resource
                    {
                        DropPeriod = info.sourceDropPeriod,
                        DropsPerObj = info.sourceDropsPerObj,
                        HP = info.sourceHp,
                        Id = info.sourceId,
                        Name = info.sourceName,
                        Type = info.sourceType,
                        files = dropList
                };

                sourceList.Add(sourceObj);
            }

            // The whole list is replaced rather than appended to, so a repeated reply discards the
            // previous sources; the ready flag follows, so pollers see the finished list.
            ntc.SourceList = sourceList;
            ntc.SourceListReady = true;

            return true;
        }
 
        // A null parse result returns false and leaves SourceList and SourceListReady untouched.
        return false;
    }

    public CmdGetSource Data(string token, string deviceId)
    {
        CommandName = "getSource";
        personToken = token;
        personDeviceId = deviceId;

        return this;
    }
}
