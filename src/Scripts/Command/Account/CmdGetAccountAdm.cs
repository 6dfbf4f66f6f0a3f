/*
 * Looks up full account records for administration. Data takes the account token plus optional
 * name, login, e-mail, phone and uid filters. Each reply row carries the login, password, contact
 * data, ban begin and end, and last update.
 */
using UnityEngine;

[System.Serializable]
public class GetAccountAdmInfoview
{
    public string cmd;
    public GetAccountAdmInfo[] data;
}

[System.Serializable]
public class GetAccountAdmInfo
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
/// Получение данных об аккаунте.
/// </summary>
public class CmdGetAccountAdm : CommandProcessor
{
    public string accountToken;
    public string accountName;
    public string accountLogin;
    public string accountEMail;
    public string accountPhone;
    public string accountUid;

    public override bool ProcessCommand(string str)
    {
        GetAccountAdmInfoview data = JsonUtility.FromJson<GetAccountAdmInfoview>(str);
        var Networker = NetworkController.Instance;

        // Only parsing decides the result, and the rows are not stored.
        if (data != null)
        {
            foreach (GetAccountAdmInfo info in data.data)
            {
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each optional filter defaults to an empty string, so a call with only the token stores empty
    /// strings, not nulls, in the other fields.
    /// </summary>
    public CmdGetAccountAdm Data(string accToken, string accName = "", string accLogin = "", string accEMail = "", string accPhone = "", string accUid = "")
    {
        CommandName = "getAccountAdm";
        accountToken = accToken;
        accountName = accName;
        accountLogin = accLogin;
        accountEMail = accEMail;
        accountPhone = accPhone;
        accountUid = accUid;

        return this;
    }
}
