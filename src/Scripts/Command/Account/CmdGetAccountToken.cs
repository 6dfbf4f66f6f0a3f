/*
 * Requests a fresh account token, either by device id or by login and password, and treats any
 * parsed reply as success.
 */
using UnityEngine;

[System.Serializable]
public class AccountTokenInfo
{
    public string accountToken;
}

[System.Serializable]
public class AccountTokenInfoView
{
    public string cmd;
    public AccountTokenInfo[] data;
}

/// <summary>
/// Запросить новый аккаунт-токен
/// </summary>
public class CmdGetAccountToken : CommandProcessor
{
    public string accountToken;
    public string accountDeviceId;
    public string accountLogin;
    public string accountPassword;

    public override bool ProcessCommand(string str)
    {
        AccountTokenInfoView data = JsonUtility.FromJson<AccountTokenInfoView>(str);
        var Networker = NetworkController.Instance;

        if (data != null)
        {
            foreach (AccountTokenInfo info in data.data)
            {

            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Device form. Login and password are cleared to empty strings, so a reused instance does not
    /// keep credentials from an earlier login call.
    /// </summary>
    public CmdGetAccountToken Data(string accToken, string accDeviceId)
    {
        CommandName = "getAccountToken";
        accountToken = accToken;
        accountDeviceId = accDeviceId;
        accountLogin = string.Empty;
        accountPassword = string.Empty;

        return this;
    }

    /// <summary>
    /// Login form. The device id is cleared the same way. The overloads differ by argument count,
    /// so two strings pick the device form and three pick this one.
    /// </summary>
    public CmdGetAccountToken Data(string accToken, string accLogin, string accPassword)
    {
        CommandName = "getAccountToken";
        accountToken = accToken;
        accountDeviceId = string.Empty;
        accountLogin = accLogin;
        accountPassword = accPassword;

        return this;
    }
}
