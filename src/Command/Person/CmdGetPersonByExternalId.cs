/*
 * Same reply shape and logging as the account-id lookup, but keyed by an external id under
 * "getPersonByExternalId".
 */
using UnityEngine;

[System.Serializable]
public class GetPersonByExternalIdView
{
	public string cmd;
	public PersonInfo[] data = new PersonInfo[] { };
}

public class CmdGetPersonByExternalId : CommandProcessor
{
	public string externalId;

	public override bool ProcessCommand(string str)
	{
		GetPersonByExternalIdView data = JsonUtility.FromJson<GetPersonByExternalIdView>(str);
		var Networker = NetworkController.Instance;

		if (data != null)
		{
			foreach (PersonInfo personInfo in data.data)
			{
				Debug.LogWarning(personInfo);
			}
			// Here a reply that fails to parse returns false.
			return true;
		}
		return false;
	}

	public CmdGetPersonByExternalId Data(string externalId)
	{
		CommandName = "getPersonByExternalId";
		this.externalId = externalId;
		return this;
	}
}
