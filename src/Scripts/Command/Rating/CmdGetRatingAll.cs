/*
 * Fetches every rating of a user under "getRatingAll" and passes the parsed view to a callback
 * fixed at construction. Each entry of data holds one results array, whose length is logged.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GetRatingAllView
{
    public string cmd;
    public GetRatingAllResults[] data;
}

[System.Serializable]
public class GetRatingAllResults
{
    public GetRatingInfo[] results;
}

/// <summary>
/// Получить все рейтинги пользователя.
/// </summary>
public class CmdGetRatingAll : CommandProcessor
{
    private Action<GetRatingAllView> onLoadDataCallback;
    public string userUid = string.Empty;
    public string userName = string.Empty;

    /// <summary>
    /// The callback may be null. The reply is then still parsed and logged, but handed to no one.
    /// </summary>
    public CmdGetRatingAll(Action<GetRatingAllView> onLoadDataCallback)
    {
        this.onLoadDataCallback = onLoadDataCallback;
    }

    public override bool ProcessCommand(string str)
    {
        GetRatingAllView data = JsonUtility.FromJson<GetRatingAllView>(str);

        if (data != null)
        {
            foreach (GetRatingAllResults ratingAll in data.data)
            {
                GetRatingAllResults results = ratingAll;

                Debug.Log("###### CmdGetAllRatingAll data length : " + results.results.Length);
            }

            // Runs once per parsed reply, after the logging, with the whole view. It is not called
            // when parsing yields null.
            if (onLoadDataCallback != null)
                onLoadDataCallback(data);

            return true;
        }

        return false;
    }

    public CmdGetRatingAll Data(string userUid, string userName)
    {
        CommandName = "getRatingAll";
        this.userUid = userUid;
        this.userName = userName;
        return this;
    }
}
