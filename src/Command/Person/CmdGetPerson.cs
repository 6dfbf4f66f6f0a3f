/*
 * Requests a person with "getPerson". Data's optional getAllPersons byte defaults to 0 and is
 * stored together with the token and device id.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GetPersonView
{
	public string cmd;
	public PersonInfo[] data;
}

/// <summary>
/// Загрузка человека
/// </summary>
public class CmdGetPerson : CommandProcessor
{
	public string personToken;
	public string personDeviceId;
	public byte getAllPersons;

	public override bool ProcessCommand(string str)
	{
		GetPersonView data = JsonUtility.FromJson<GetPersonView>(str);
		var Networker = NetworkController.Instance;
		// On a parsed reply, the entries are walked without changing any state and true is
		// returned.
		if (data != null)
		{
			foreach (PersonInfo personInfo in data.data)
			{
			}
			return true;
		}
		return false;
	}

	public CmdGetPerson Data(string personToken, string personDeviceId, byte getAllPersons = 0)
	{
		CommandName = "getPerson";
		this.personToken = personToken;
		this.personDeviceId = personDeviceId;
		this.getAllPersons = getAllPersons;
		return this;
	}
}
