/*
 * Sends "getAccount" with the token and device id stored by Data. On reply, each returned
 * accountId is written to the Unity console as a warning.
 */
using UnityEngine;

[System.Serializable]
public class GetAccountView
{
    public string cmd;
    public AccountInfo[] data;
}

/// <summary>
/// Урезанная информация об аккаунте. ТОЛЬКО НЕ БАННЫМ.
/// </summary>
public class CmdGetAccount : CommandProcessor
{
    public string accountToken;
    public string accountDeviceId;

    public override bool ProcessCommand(string str)
    {
        GetAccountView data = JsonUtility.FromJson<GetAccountView>(str);
        var Networker = NetworkController.Instance;

        if (data != null)
        {
            foreach (AccountInfo info in data.data)
            {
                Debug.LogWarning(info.accountId);
            }
        }
        // True is returned in both branches, so a reply that did not parse still reports as
        // handled.
        return true;
    }

    public CmdGetAccount Data(string accToken, string accDeviceId)
    {
        CommandName = "getAccount";
        accountToken = accToken;
        accountDeviceId = accDeviceId;

        return this;
    }
}
