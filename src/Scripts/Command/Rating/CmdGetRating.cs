/*
 * Requests a user's rating, either as JSON via Data or as a binary packet via MemoryData. A parsed
 * JSON reply goes to ProcessData, a virtual hook whose base does nothing, so a subclass decides
 * what happens to the rows.
 */
using System.Text;
using System.IO;
using UnityEngine;

[System.Serializable]
public class GetRatingInfoView
{
    public string cmd;
    public GetRatingInfo[] data;
}

[System.Serializable]
public class GetRatingInfo
{
    public string deviceUid;
    public string userUid;
    public string userName;
    public string userCountry;
    public int score;
    public int scoreType;
    public int level;
}

/// <summary>
/// Получить рейтинг пользователя.
/// </summary>
public class CmdGetRating : CommandProcessor
{
    public int ratingType;
    /// <summary>
    /// Defaults to empty strings, so the one-argument Data leaves empty uids rather than null.
    /// </summary>
    public string userUid = string.Empty;
    public string deviceUid = string.Empty;

    public override bool ProcessCommand(string str)
    {
        GetRatingInfoView data = JsonUtility.FromJson<GetRatingInfoView>(str);
        var Networker = NetworkController.Instance;

        if (data != null)
        {
            Debug.Log("###### CmdGetRating Sucsed::");
            ProcessData(data);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true without reading the bytes.
    /// </summary>
    public override bool ProcessCommand(byte[] bytes)
    {
        return true;
    }

    /// <summary>
    /// Called only after a successful parse, with the whole view.
    /// </summary>
    protected virtual void ProcessData(GetRatingInfoView view)
    {

    }

    public CmdGetRating Data(int ratingType)
    {
        CommandName = "getRating";
        this.ratingType = ratingType;
        return this;
    }

    public CmdGetRating Data(int ratingType, string userUid, string deviceUid)
    {
        CommandName = "getRating";
        this.ratingType = ratingType;
        this.userUid = userUid;
        this.deviceUid = deviceUid;
        return this;
    }

    /// <summary>
    /// Запрос рейтинга пользователя.
    /// </summary>
    public MemoryStream MemoryData(byte ratingType, string userUid, string deviceUid)
    {
        // Layout: header byte 102, one rating-type byte, then userUid and deviceUid, each as a
        // one-byte length from the string's character count followed by its UTF-8 bytes. Example:
        // type 1, "ab12", "xyz" gives 102, 1, 4, a, b, 1, 2, 3, x, y, z, which is eleven bytes.
        CommandName = "getRating";

        // 1 -- длина буфера output
        int outputLength = 1;

        // 2 -- ratingType
        byte[] ratingTypeByte = { ratingType };

        // 3 -- userUid
        Encoding enc = System.Text.Encoding.UTF8;
        // A null userUid becomes empty, so its length byte is 0 and no bytes follow.
        if (userUid == null) userUid = string.Empty;
        // The byte cast keeps the low 8 bits, so a 300-character uid gets the prefix 44.
        byte[] userUidLength = { (byte)userUid.Length };
        outputLength += userUidLength.Length;
        byte[] userUidByte = enc.GetBytes(userUid);
        outputLength += userUidByte.Length;

        // 4 -- deviceUid
        byte[] deviceUidLength = { (byte)deviceUid.Length };
        outputLength += deviceUidLength.Length;
        byte[] deviceUidByte = enc.GetBytes(deviceUid);
        outputLength += deviceUidByte.Length;

        // MAKE MAIN INPUT
        MemoryStream output = new MemoryStream(outputLength);
        output.WriteByte((byte)102);

        output.Write(ratingTypeByte, 0, ratingTypeByte.Length);
        output.Write(userUidLength, 0, userUidLength.Length);
        output.Write(userUidByte, 0, userUidByte.Length);
        output.Write(deviceUidLength, 0, deviceUidLength.Length);
        output.Write(deviceUidByte, 0, deviceUidByte.Length);
        // The stream is returned closed, and ToArray still yields its contents.
        output.Close();
        return output;
    }
}
