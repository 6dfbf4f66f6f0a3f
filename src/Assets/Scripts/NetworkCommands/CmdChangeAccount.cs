/*
 * Defines the changeAccount reply shape and a command that sends the device id, account name and
 * external id. It then copies the returned account id onto NetworkController.AccountInfo.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ChangeAccountView
{
    public string cmd;
    public ChangeAccountInfo[] data = new ChangeAccountInfo[0];
}

[System.Serializable]
public class ChangeAccountInfo
{
    public int accountId;
}

public class CmdChangeAccount : CommandProcessor
{
    public int accountId;
    
    public string deviceId;
    
    public string accountName;
    public string externalId;

    [NonSerialized]
    public bool locked = false;

    public override bool ProcessCommand(string str)
    {
        // locked is true only while the reply is being applied; the method returns true even when
        // parsing yields null.
        locked = true;
        NetworkController nController = NetworkController.Instance;
        var changeAccount = JsonUtility.FromJson<ChangeAccountView>(str);
        if (changeAccount != null)
        {
            foreach (var accountInfo in changeAccount.data)
            {
                // Each entry overwrites the same field, so with several entries the last one wins
                // and with none the id stays unchanged.
                nController.AccountInfo.accountId = accountInfo.accountId;
            }
        }
        locked = false;
        return true;
    }

    public CmdChangeAccount Data(string deviceId, string userName, string externalId)
    {
        CommandName = "changeAccount";
        this.deviceId = deviceId;
        this.accountName = userName;
        this.externalId = externalId;
        return this;
    }
}
