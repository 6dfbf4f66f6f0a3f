/*
 * Requests person records for an account, with the account id sent as a string next to the account
 * token. The reply reuses PersonInfo and is only checked for parsing.
 */
using UnityEngine;

[System.Serializable]
public class PersonAdmView
{
    public string cmd;
    public PersonInfo[] data;
}

/// <summary>
/// Получение данных о человеке.
/// </summary>
public class CmdGetPersonAdm : CommandProcessor
{
    public string accountId;
    public string accountToken;

    public override bool ProcessCommand(string str)
    {
        PersonAdmView data = JsonUtility.FromJson<PersonAdmView>(str);
        var Networker = NetworkController.Instance;

        if (data != null)
        {
            foreach (PersonInfo info in data.data)
            {
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Takes the id first and the token second, the reverse of CmdGetAccountAdm's token-first Data.
    /// </summary>
    public CmdGetPersonAdm Data(string accId, string accToken)
    {
        CommandName = "getPersonAdm";
        accountId = accId;
        accountToken = accToken;
        return this;
    }
}
