/*
 * Requests the list of scenes and passes the parsed array, unchanged, to
 * NetworkController.PopulateEnvironmentList.
 */
using UnityEngine;

public class LocationListItemView
{
	public string cmd;
	public LocationListItem[] data;
}

/// <summary>
/// Загрузить список сцен
/// </summary>
public class CmdGetLocationList : CommandProcessor
{
	public string personToken;
	public string personDeviceId;

	public override bool ProcessCommand(string str)
	{
		LocationListItemView data = JsonUtility.FromJson<LocationListItemView>(str);
		var Networker = NetworkController.Instance;
		// Returns false only when parsing produced no object. Otherwise the array is forwarded as
		// it is, even when empty.
		if (data != null)
		{
			Networker.PopulateEnvironmentList(data.data);
			return true;
		}
		return false;
	}

	public CmdGetLocationList Data(string persToken, string persDeviceId)
	{
		CommandName = "getLocationList";
		personToken = persToken;
		personDeviceId = persDeviceId;
		return this;
	}
}
