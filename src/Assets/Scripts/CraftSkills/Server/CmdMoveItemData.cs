/*
 * Describes a request to move an item between places, optionally involving a chest, together with
 * the shape of the reply. Data stores the item, count, source and destination place and chest
 * extension id along with the token and device id, then returns the same instance so the call can
 * be chained.
 */
using UnityEngine;

[System.Serializable]
public class MoveItemDataInfo
{
	public long itemDataId;
	public int count;
	public int durability;
	public int placeId;
	public int slot;
	public int itemId;
	public int chestId;
	public int chestExtId;
	public long personId;
	public int isHit;
}

[System.Serializable]
public class MoveItemDataInfoView
{
	public string cmd;
	public MoveItemDataInfo[] data;
}

public class CmdMoveItemData : CommandProcessor
{
	public string personToken;
	public string personDeviceId;
    public int itemId;
    public int count;
    public int fromPlaceId;
    public int toPlaceId;
    public int chestExtId;


	public CmdMoveItemData() { }

	/// <summary>
	/// Reports only whether the reply parsed: a non-null result yields true and no state is
	/// changed.
	/// </summary>
	public override bool ProcessCommand(string str)
	{
		MoveItemDataInfoView moveItemDataInfoView = JsonUtility.FromJson<MoveItemDataInfoView>(str);
		if (moveItemDataInfoView != null)
		{
			foreach (MoveItemDataInfo info in moveItemDataInfoView.data)
			{
			}

			return true;
		}

		return false;
	}

    /// <summary>
    /// Every argument overwrites its matching public field, so an instance reused for a second move
    /// carries only the newest values.
    /// </summary>
    public CmdMoveItemData Data(string token, string deviceId, int itemId, int count, int fromPlaceId, int toPlaceId, int chestExtId)
    {
        CommandName = "moveItemData";
        personToken = token;
        personDeviceId = deviceId;
        this.itemId = itemId;
        this.count = count;
        this.fromPlaceId = fromPlaceId;
        this.toPlaceId = toPlaceId;
        this.chestExtId = chestExtId;

        return this;
    }
}
