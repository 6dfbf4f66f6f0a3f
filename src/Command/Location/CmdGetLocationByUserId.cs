/*
 * Asks for all location objects of one user with "getLocationByUserId". The LocationView reply
 * type is declared next to CmdGetLocationByUserIdAndTime.
 */
using UnityEngine;

public class CmdGetLocationByUserId : CommandProcessor
{
    public int userId;

    public override bool ProcessCommand(string str)
    {
        LocationView data = JsonUtility.FromJson<LocationView>(str);
        var Networker = NetworkController.Instance;

        if (data != null)
        {
            foreach (LocationObject objInfo in data.data)
            {
                Vector3 position = new Vector3(objInfo.posX, objInfo.posY, objInfo.posZ);
                // Unity's Quaternion constructor takes x, y, z and w in that order, so the W
                // component must go last.
                Quaternion rotation = new Quaternion(objInfo.quaternionX, objInfo.quaternionY, objInfo.quaternionZ, objInfo.quaternionW);
            }
        }
        // Returns true even when the reply did not parse.
        return true;       
    }

    public CmdGetLocationByUserId Data(int userId)
    {
        CommandName = "getLocationByUserId";
        this.userId = userId;
        return this;
    }
}
