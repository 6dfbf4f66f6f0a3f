/*
 * Sends a changeAccountInfo request carrying the token and device id, plus an optional password,
 * e-mail, phone, uid and money. A parsed reply returns true without changing controller state.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ChangeAccountInfoView
{
    public string cmd;
    public ChangeAccountInfo[] data;
}

public class CmdChangeAccountInfo : CommandProcessor
{
    public string accountToken;
    public string accountDeviceId;
    public string accountPassword;
    public string accountEMail;
    public string accountPhone;
    public string accountUid;
    public float accountMoney;

    public override bool ProcessCommand(string str)
    {
        var changeAccountInfo = JsonUtility.FromJson<ChangeAccountInfoView>(str);
        var nController = NetworkController.Instance;
        if (changeAccountInfo != null)
        {
            foreach (var accInfo in changeAccountInfo.data)
            {
               
            }
            return true;
        }

        // False only when JsonUtility yields null for the reply.
        return false;
    }

   
    /// <summary>
    /// Every optional argument defaults to an empty string or 0, so a call with only a token and
    /// device id still sets every field, using those defaults.
    /// </summary>
    public CmdChangeAccountInfo Data(
        string accToken,
        string accDeviceId,
        string accPassword = "",
        string accEMail = "",
        string accPhone = "",
        string accUid = "",
        float accMoney = 0
        )
    {
        CommandName = "changeAccountInfo";
        accountToken = accToken;
        accountDeviceId = accDeviceId;
        accountPassword = accPassword;
        accountEMail = accEMail;
        accountPhone = accPhone;
        accountUid = accUid;
        accountMoney = accMoney;
        return this;
    }
}
