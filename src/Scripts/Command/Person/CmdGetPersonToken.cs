/*
 * Asks for the token of an existing character by account token, device id and character name. The
 * reply's tokens are walked but not stored, so among these commands only CmdCreateNewPerson sets
 * NetworkController.PersonToken.
 */
using UnityEngine;

[System.Serializable]
public class PersonTokenInfo
{
    public string personToken;
}

[System.Serializable]
public class PersonTokenInfoView
{
    public string cmd;
    public PersonTokenInfo[] data;
}

/// <summary>
/// Существующая персона
/// </summary>
public class CmdGetPersonToken : CommandProcessor
{
    public string accountToken;
    public string personDeviceId;
    public string personName;

    public override bool ProcessCommand(string str)
    {
        PersonTokenInfoView data = JsonUtility.FromJson<PersonTokenInfoView>(str);
        var Networker = NetworkController.Instance;

        if (data != null)
        {
            foreach (PersonTokenInfo info in data.data)
            {
            }
            // True on any parsed reply.
            return true;
        }
        return false;
    }

    public CmdGetPersonToken Data(string accToken, string persDeviceId, string persName)
    {
        CommandName = "getPersonToken";
        accountToken = accToken;
        personDeviceId = persDeviceId;
        personName = persName;
        return this;
    }
}
