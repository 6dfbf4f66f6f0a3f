/*
 * Declares LocationView, the reply shape shared by both location-by-user commands. Also declares
 * the "getLocationByUserIdAndTime" request, which adds a fromTime string to the user id.
 */
using UnityEngine;

[System.Serializable]
public class LocationView
{
    public string cmd;
    public LocationObject[] data;
}

/// <summary>
/// Response from server on select by current person
/// </summary>
public class CmdGetLocationByUserIdAndTime : CommandProcessor
{
    public int userId;
    public string fromTime;

    public override bool ProcessCommand(string str)
    {
        // The raw reply is logged before parsing, so it reaches the console even if JsonUtility
        // throws on it.
        Debug.LogWarning("cmdgetLocationByUserId: " + str);

        LocationView data = JsonUtility.FromJson<LocationView>(str);
        var Networker = NetworkController.Instance;

        if (data != null)
        {
            foreach (LocationObject objInfo in data.data)
            {
            }
        }
        // True is returned whether or not the reply parsed.
        return true;
    }

    public CmdGetLocationByUserIdAndTime Data(int userId, string fromTime)
    {
        CommandName = "getLocationByUserIdAndTime";
        this.userId = userId;
        this.fromTime = fromTime;
        return this;
    }
}
