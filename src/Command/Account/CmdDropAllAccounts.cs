/*
 * Parses a "dropAllAccounts" reply and raises NetworkController's AccountsDroped flag. Data sets
 * the command name and returns the same instance, so calls can be chained.
 */
using UnityEngine;

[System.Serializable]
public class DropAllAccountsInfoView
{
	public string cmd;
	public DropAllAccountsInfo[] data;
}

[System.Serializable]
public class DropAllAccountsInfo
{
	public long accountId;
}

/// <summary>
/// Сброс всех разрешений для всех аккаунтов на прохождение авторизации
/// </summary>
public class CmdDropAllAccounts : CommandProcessor
{
    public override bool ProcessCommand(string str)
    {
		DropAllAccountsInfoView data = JsonUtility.FromJson<DropAllAccountsInfoView>(str);
		var Networker = NetworkController.Instance;

        // Only a reply that JsonUtility turned into an object counts as handled. The flag is
        // raised even when its data array holds no entries.
        if (data != null)
		{
			foreach (DropAllAccountsInfo info in data.data)
			{
				long idAccount = info.accountId;
			}
			Networker.AccountsDroped = true;
			return true;
		}
        return false;
    }

	public CmdDropAllAccounts Data()
	{
		CommandName = "dropAllAccounts";
		return this;
	}
}
