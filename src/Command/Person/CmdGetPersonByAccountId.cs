/*
 * Fetches persons for an account id given as a string and logs each returned PersonInfo as a
 * warning, which prints its ToString result.
 */
using UnityEngine;

[System.Serializable]
public class GetPersonByAccountIdView
{
    public string cmd;
    public PersonInfo[] data = new PersonInfo[] { };
}

public class CmdGetPersonByAccountId : CommandProcessor
{
    public string accountId;

    public override bool ProcessCommand(string str)
    {
        GetPersonByAccountIdView data = JsonUtility.FromJson<GetPersonByAccountIdView>(str);
        var Networker = NetworkController.Instance;

        if (data != null)
        {
            foreach (PersonInfo personInfo in data.data)
            {
                Debug.LogWarning(personInfo);
            }
        }
        // Reports true even when the reply did not parse, unlike CmdGetPersonByExternalId.
        return true;
    }

    public CmdGetPersonByAccountId Data(string accountId)
    {
        CommandName = "getPersonByAccountId";
        this.accountId = accountId;
        return this;
    }
}
