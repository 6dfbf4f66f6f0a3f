/*
 * Sends a player's rating entry, made of identity strings plus five scores, and handles the
 * server's answer in either JSON or binary form. Data fills public fields for a JSON request,
 * while MemoryData packs the same values into a length-prefixed byte stream. Both ProcessCommand
 * overloads set NetworkController.RatingSaved only on success. They report the outcome to the
 * optional callback given to the constructor.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using System.Text;
using System.IO;

[System.Serializable]
public class SaveRatingInfoView
{
	public string cmd;
	public SaveRatingInfo[] data;
}

[System.Serializable]
public class SaveRatingInfo
{
	public int accountId;
}

public class CmdSaveRating : CommandProcessor
{
    public string deviceUid;
	public string userUid;
	public string userName;
	public string userCountry;
	public int scoreVip;
	public int scoreSurvival;
    public int scoreHunting;
    public int scoreResource;
    public int scoreSaviour;

	/// <summary>
	/// Receives true after a successful save and false otherwise; when null, no one is notified.
	/// </summary>
	public Action<bool> onSuccessCallback;

    public CmdSaveRating(Action<bool> onResultCallback = null)
    {
        onSuccessCallback = onResultCallback;
    }

    public override bool ProcessCommand(string str)
	{
		SaveRatingInfoView saveRatingInfoView = JsonUtility.FromJson<SaveRatingInfoView>(str);
		NetworkController ntc = NetworkController.Instance;
		if (saveRatingInfoView != null)
		{
			// The account ids are only logged; success depends only on the reply having parsed.
			foreach (SaveRatingInfo info in saveRatingInfoView.data)
			{
				int accountId = info.accountId;
				
				Debug.Log("###### CmdSaveRating accountId : " + accountId);
			}

			ntc.RatingSaved = true;

			if (onSuccessCallback != null)
			{
				onSuccessCallback(true);
			}

			return true;
		}

		// Reached when JsonUtility returns null, so the callback learns of the failure before
		// false is returned.
		if (onSuccessCallback != null)
		{	
			onSuccessCallback(false);
		}

		return false;
	}

    public override bool ProcessCommand(byte[] bytes)
    {
        // A reply needs at least a command byte and a status byte; a shorter one returns false
        // without calling the callback.
        if (bytes.Length < 2)
            return false;

        byte cmd = bytes[0];
        byte status = bytes[1];//1[successStatus],0

        // Only status 1 counts as success; 0 or any other value falls through to the failure path,
        // which calls back with false.
        if (status == 1)
        {
            NetworkController ntc = NetworkController.Instance;

            ntc.RatingSaved = true;

            if (onSuccessCallback != null)
            {
                onSuccessCallback(true);
            }

            return true;
        }

        if (onSuccessCallback != null)
        {
            onSuccessCallback(false);
        }

        return false;
    }

	/// <summary>
	/// Stores the values for a JSON request; the scoreResources argument is kept in the
	/// scoreResource field, and that field name is the one the serializer writes.
	/// </summary>
	public CmdSaveRating Data(string deviceUid, string userUid, string userName, string userCountry, int scoreVip, int scoreSurvival, int scoreHunting, int scoreResources, int scoreSaviour)
	{
		CommandName = "saveRating";
        this.deviceUid = deviceUid;
		this.userUid = userUid;
		this.userName = userName;
		this.userCountry = userCountry;
		this.scoreVip = scoreVip;
		this.scoreSurvival = scoreSurvival;
        this.scoreHunting = scoreHunting;
        this.scoreResource = scoreResources;
        this.scoreSaviour = scoreSaviour;

		return this;
	}

    /// <summary>
    /// Packs the rating in this order: one marker byte; then a single length byte plus the UTF-8
    /// bytes for each of device uid, user uid, name and country; then the five scores through
    /// ConversionRules.IntToBytes as vip, survival, hunting, resources, saviour. For example, the
    /// uid "ab" becomes the bytes 2, 'a', 'b'.
    /// </summary>
    public MemoryStream MemoryData(string deviceUid, string userUid, string userName, string userCountry, int scoreVip, int scoreSurvival, int scoreHunting, int scoreResources, int scoreSaviour)
    {
        CommandName = "saveRating";
        System.Text.Encoding utf = System.Text.Encoding.UTF8;
        int dataLength = 1;
        // Each length prefix is one byte and the cast keeps only the low eight bits, so a 300-byte
        // string would be announced as 44.
        byte[] deviceUIDLengthBytes = new byte[] { (byte)deviceUid.Length };
        dataLength++;
        byte[] deviceUIDBytes = utf.GetBytes(deviceUid);
        dataLength += deviceUid.Length;
        byte[] userUIDLengthBytes = new byte[] { (byte)userUid.Length };
        dataLength++;
        byte[] userUIDBytes = utf.GetBytes(userUid);
        dataLength += userUid.Length;
        // The name and country prefixes count UTF-8 bytes, so a name containing 'é' gets a prefix
        // one larger than its character count.
        byte[] nameLengthBytes = new byte[] { (byte)utf.GetByteCount(userName) };
        dataLength++;
        byte[] nameBytes = utf.GetBytes(userName);
        dataLength += userName.Length;
        byte[] countryLengthBytes = new byte[] { (byte)utf.GetByteCount(userCountry) };
        dataLength++;
        byte[] countryBytes = utf.GetBytes(userCountry);
        dataLength += userCountry.Length;
        byte[] vipBytes = ConversionRules.IntToBytes(scoreVip);
        dataLength += vipBytes.Length;
        byte[] surviveBytes = ConversionRules.IntToBytes(scoreSurvival);
        dataLength += surviveBytes.Length;
        byte[] huntingBytes = ConversionRules.IntToBytes(scoreHunting);
        dataLength += huntingBytes.Length;
        byte[] resouresBytes = ConversionRules.IntToBytes(scoreResources);
        dataLength += resouresBytes.Length;
        byte[] savioutBytes = ConversionRules.IntToBytes(scoreSaviour);
        dataLength += savioutBytes.Length;

        // dataLength only sets the initial capacity; MemoryStream grows if the writes exceed it.
        MemoryStream stream = new MemoryStream(dataLength);
        stream.WriteByte((byte)'e');
        stream.Write(deviceUIDLengthBytes, 0, deviceUIDLengthBytes.Length);
        stream.Write(deviceUIDBytes, 0, deviceUIDBytes.Length);
        stream.Write(userUIDLengthBytes, 0, userUIDLengthBytes.Length);
        stream.Write(userUIDBytes, 0, userUIDBytes.Length);
        stream.Write(nameLengthBytes, 0, nameLengthBytes.Length);
        stream.Write(nameBytes, 0, nameBytes.Length);
        stream.Write(countryLengthBytes, 0, countryLengthBytes.Length);
        stream.Write(countryBytes, 0, countryBytes.Length);
        stream.Write(vipBytes, 0, vipBytes.Length);
        stream.Write(surviveBytes, 0, surviveBytes.Length);
        stream.Write(huntingBytes, 0, huntingBytes.Length);
        stream.Write(resouresBytes, 0, resouresBytes.Length);
        stream.Write(savioutBytes, 0, savioutBytes.Length);
        // A closed MemoryStream can no longer be read or written as a stream, but ToArray still
        // returns its bytes.
        stream.Close();

        return stream;
    }
}
