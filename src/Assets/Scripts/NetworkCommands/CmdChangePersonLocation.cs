/*
 * Sends a changePersonLocation request for the player's own character. It carries position,
 * rotation and facing direction as flat floats, plus an animation id string. The reply shape holds
 * a list of location ids, and a parsed reply returns true.
 */
using UnityEngine;

public class ChangePersonLocationView
{
    public string cmd;
    public ChangePersonLocation[] data;
}


public class ChangePersonLocation
{
    public int locationId;
}

public class CmdChangePersonLocation : CommandProcessor
{

    public string personToken;
    public string personDeviceId;

    public float posX;
    public float posY;
    public float posZ;

    public float quaternionW;
    public float quaternionX;
    public float quaternionY;
    public float quaternionZ;

    public float dirX;
    public float dirY;
    public float dirZ;

    public string animationId;

    public override bool ProcessCommand(string str)
    {
        var changePersLocResult = JsonUtility.FromJson<ChangePersonLocationView>(str);
        NetworkController nController = NetworkController.Instance;
        if (changePersLocResult != null)
        {
            // data is checked for null before the loop, so a reply without a usable list still
            // returns true rather than throwing.
            if (changePersLocResult.data != null)
            {
                foreach (var locationInfo in changePersLocResult.data)
                {
                    int id = locationInfo.locationId;
                }
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// Parameters share names with the fields, so this. routes each value to its field rather than
    /// back to the parameter. Quaternion components are stored in w, x, y, z order.
    /// </summary>
    public CmdChangePersonLocation Data(
        string personToken, 
        string personDeviceId, 
        Vector3 position, 
        Quaternion rotation, 
        Vector3 direction,
        string animationId
       )
    {
        this.CommandName = "changePersonLocation";
        this.personToken = personToken;
        this.personDeviceId = personDeviceId;

        this.posX = position.x;
        this.posY = position.y;
        this.posZ = position.z;

        this.quaternionW = rotation.w;
        this.quaternionX = rotation.x;
        this.quaternionY = rotation.y;
        this.quaternionZ = rotation.z;

        this.dirX = direction.x;
        this.dirY = direction.y;
        this.dirZ = direction.z;

        this.animationId = animationId;

        return this;
    }
}
