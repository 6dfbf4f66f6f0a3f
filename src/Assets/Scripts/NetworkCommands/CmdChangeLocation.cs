/*
 * Sends a changeLocation request for any object, identified by objectType, nativeLocationId and
 * objectId. It carries the object's position, rotation, direction and animation id. Unity vector
 * and quaternion values are flattened into separate float fields. A parsed reply returns true.
 */
using System;
using UnityEngine;
[System.Serializable]
public class ChangeLocationView 
{
    public string cmd;
    public ObjectInfo[] data;
}

public class CmdChangeLocation : CommandProcessor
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

    public short objectType;

    public int nativeLocationId;
    public long objectId;

    public override bool ProcessCommand(string str)
    {
        NetworkController nController =NetworkController.Instance;
        var changeLocation = JsonUtility.FromJson<ChangeLocationView>(str);
        if (changeLocation != null)
        {
            foreach (var objectInfo in changeLocation.data)
            {
                long id = objectInfo.objectId;
            }
            // True for any parsed reply, including one with no entries.
            return true;
        }
        return false;
    }

    /// <summary>
    /// Components are copied one by one, so the request holds plain floats rather than Unity
    /// structs, and rotation is stored in w, x, y, z order. Example: position (1, 2, 3) gives posX
    /// 1, posY 2, posZ 3.
    /// </summary>
    public CmdChangeLocation Data(
        string token, 
        string deviceId, 
        Vector3 position, 
        Quaternion rotation, 
        Vector3 direction, 
        string animationId, 
        short objectType, 
        int nativeLocationId, 
        long objectId)
    {
        CommandName = "changeLocation";
        personToken = token;
        personDeviceId = deviceId;

        posX = position.x;
        posY = position.y;
        posZ = position.z;

        quaternionW = rotation.w;
        quaternionX = rotation.x;
        quaternionY = rotation.y;
        quaternionZ = rotation.z;

        dirX = direction.x;
        dirY = direction.y;
        dirZ = direction.z;

        this.animationId = animationId;

        this.objectType = objectType;

        this.nativeLocationId = nativeLocationId;
        this.objectId = objectId;

        return this;
    }
}
