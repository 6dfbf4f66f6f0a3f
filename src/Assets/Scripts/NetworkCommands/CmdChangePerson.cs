/*
 * Sends a changePerson request with user id, gender, skin color, account id, ban flag, device id,
 * last IP, room id and user name. A parsed reply returns true without altering NetworkController.
 */
using System;
using UnityEngine;
[System.Serializable]
public class ChangePersonView
{
    public string cmd;
    public PersonInfo[] data;
}

public class CmdChangePerson : CommandProcessor
{
    public int userId;
    public int gender;
    public string skincolor;
    public int accountId;
    public int isBan;
    public string deviceId;
    public string lastIP;
    public int roomId;
    public string userName;

    public override bool ProcessCommand(string str)
    {
        NetworkController nController =NetworkController.Instance;
        var changePerson = JsonUtility.FromJson<ChangePersonView>(str);
        if (changePerson != null )
        {
 
            foreach (var personInfo in changePerson.data)
            {

            }
          
            return true;
        }

        // False only when the reply parses to null.
        return false;
    }

    /// <summary>
    /// Fields are copied one to one; the parameter skinColor lands in the field spelled skincolor,
    /// which is the name the request carries.
    /// </summary>
    public CmdChangePerson Data(
        int userId, 
        int gender, 
        string skinColor, 
        int accountId, 
        int isBan, 
        string deviceId, 
        string lastIP, 
        int roomId, 
        string userName)
    {
        CommandName = "changePerson";
        this.userId = userId;
        this.gender = gender;
        this.skincolor = skinColor;
        this.accountId = accountId;
        this.isBan = isBan;
        this.deviceId = deviceId;
        this.lastIP = lastIP;
        this.roomId = roomId;
        this.userName = userName;
        return this;
    }
}
