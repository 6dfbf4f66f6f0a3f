/*
 * Sends a changeAccountBan request with the token, device id, ban flag and ban interval. A reply
 * counts as handled once it parses, and it changes no controller state.
 */
using System;
using UnityEngine;
[System.Serializable]
public class ChangeAccountBanInfo
{
    public string cmd;
    public ChangeAccountInfo[] data;
}

public class CmdChangeAccountBan : CommandProcessor
{
    public string accountToken;
    public string accountDeviceId;
    public short accountIsBanned;
    public long accountBanBegin;
    public long accountBanEnd;

    public override bool ProcessCommand(string str)
    {
        var changeBanInfo = JsonUtility.FromJson<ChangeAccountBanInfo>(str);
        var nController = NetworkController.Instance;
        if (changeBanInfo != null)
        {
            foreach (var banInfo in changeBanInfo.data)
            {

            }
            // True whenever the JSON parses, however many entries it holds.
            return true;
        }

        return false;
    }

   
    public CmdChangeAccountBan Data(
        string accToken,
        string accDeviceId,
        bool accIsBanned = false,
        long accBanBegin = 0,
        long accBanEnd = 0
        )
    {
        CommandName = "changeAccountBan";
        accountToken = accToken;
        accountDeviceId = accDeviceId;
        // The ban flag is encoded as 2 for banned and 1 for not banned, never 0.
        accountIsBanned = (short) (accIsBanned ? 2 : 1);
        accountBanBegin = accBanBegin;
        accountBanEnd = accBanEnd;
        return this;
    }
}
