/*
 * Sends "deleteAll" with only the account token and treats any parsed reply as success. The
 * returned accountIds are read into locals and leave NetworkController unchanged.
 */
using UnityEngine;

[System.Serializable]
public class DeleteAllInfoView
{
    public string cmd;
    public DeleteAllInfo[] data;
}

[System.Serializable]
public class DeleteAllInfo
{
    public long accountId;
}

/// <summary>
/// Удаление аккаунта
/// </summary>
public class CmdDeleteAll : CommandProcessor
{
    public string accountToken;

    public override bool ProcessCommand(string str)
    {
        var Networker = NetworkController.Instance;
        DeleteAllInfoView data = JsonUtility.FromJson<DeleteAllInfoView>(str);

        if (data != null)
        {
            foreach (DeleteAllInfo info in data.data)
            {
                long idAccount = info.accountId;
            }
            return true;
        }
        // False only when JsonUtility produced no object.
        return false;
    }

    public CmdDeleteAll Data(string token)
    {
        CommandName = "deleteAll";
        accountToken = token;
        return this;
    }
}
