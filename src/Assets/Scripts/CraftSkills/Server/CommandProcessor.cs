/*
 * Base class for the server commands, plus serializable data shapes shared by them. A subclass
 * sets CommandName, and CreateCommand turns a request object into one newline-terminated JSON line
 * keyed by that name. The reply comes back to ProcessCommand as text or bytes. The remaining
 * classes are plain JsonUtility records for accounts, persons, positioned objects, animation state
 * and inventory items.
 */
using UnityEngine;

public abstract class CommandProcessor
{
    /// <summary>
    /// Server error codes; each value is negative.
    /// </summary>
    public enum ERROR_CODE
    {
        DATA_FAIL = -1,
        JSON_ERROR_REQUEST = -2,
        ACCOUNT_NOT_FOUND = -3,
        ACCOUNT_BANNED = -4,
        LOGIC_ERROR = -5
    };

    protected CommandProcessor() { }

    public virtual string CommandName { get; set; }

    /// <summary>
    /// The default handlers accept any reply by returning true, so a subclass that overrides only
    /// one overload still reports success for the other form.
    /// </summary>
    public virtual bool ProcessCommand(string str)
    {
        return true;
    }


    public virtual bool ProcessCommand(byte[] bytes)
    {
        return true;
    }

    /// <summary>
    /// JsonUtility serializes public fields, not properties, so CommandName is absent from the body
    /// and appears only as the wrapper key. For CommandName "getStats" and body {"personToken":"t"}
    /// the result is {"getStats":{"personToken":"t"}} followed by a newline. If CommandName is
    /// still null, the concatenation yields an empty key, {"":{...}}.
    /// </summary>
    public virtual string CreateCommand(object serialObject)
    {
        string result = JsonUtility.ToJson(serialObject);
        result = "{\"" + CommandName + "\":" + result + "}\n";

        return result;
    }
}

[System.Serializable]
public class AccountInfo
{
	public long accountId;
	public string accountName;
	public string accountLogin;
	public string accountPassword;
	public string accountEMail;
	public string accountPhone;
	public string accountUid;
	public long accountBanBegin;
	public long accountBanEnd;
	public long accountLastUpdate;
}

/// <summary>
/// A world object's position, with its rotation quaternion held as four separate floats; saveTime
/// stays a string.
/// </summary>
[System.Serializable]
public class LocationObject
{
    public int objectType;
    public int objectId;
    public int userId;
    public float posX;
    public float posY;
    public float posZ;
    public float quaternionW;
    public float quaternionX;
    public float quaternionY;
    public float quaternionZ;
    public float animationId;
    public int locationId;
    public string saveTime;
};

[System.Serializable]
public class Location
{
    public int userId;
    public float posX;
    public float posY;
    public float posZ;
    public float quaternionW;
    public float quaternionX;
    public float quaternionY;
    public float quaternionZ;
    public float animationId;
};

/// <summary>
/// Has the same pose fields as Location, plus startTime and endTime as longs and a string
/// processTime.
/// </summary>
[System.Serializable]
public class LocationByUserId
{
    public int userId;
    public float posX;
    public float posY;
    public float posZ;
    public float quaternionW;
    public float quaternionX;
    public float quaternionY;
    public float quaternionZ;
    public float animationId;
    public long startTime;
    public long endTime;
    public string processTime;
};

[System.Serializable]
public class PersonInfo
{
	public long personId;
	public string personName;
	public string personSkinColor;
	public string personFace;
	public string personHairColor;
	public long accountId;
	public long personBanBegin;
	public long personBanEnd;
	public long personLastUpdate;
	public long roomId;
}

[System.Serializable]
public class LocationListItem
{
    public int locationId;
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
    public string saveTime;
    public int objectType;
    public long objectId;
    public string animationId;
    public float hp;
    public int nativeLocationId;
}

[System.Serializable]
public class AnimatorParametrsItem
{
    public string paramName;
    public float paramValue;
    public AnimatorControllerParameterType paramType;
}

[System.Serializable]
public class PersonAnimationItem
{
    /// <summary>
    /// The list is created at construction, so a freshly made item has an empty, non-null parameter
    /// list.
    /// </summary>
    public System.Collections.Generic.List<AnimatorParametrsItem> animParams = new System.Collections.Generic.List<AnimatorParametrsItem>();
    public float crouchWeight = 0f;
    public float runWeight = 0f;
}

[System.Serializable]
public class ObjectInfo
{
    public long objectId;
}

/// <summary>
/// Has the same fields as MoveItemDataInfo, so either class can read the same serialized inventory
/// record.
/// </summary>
[System.Serializable]
public class ItemDataInfo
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
