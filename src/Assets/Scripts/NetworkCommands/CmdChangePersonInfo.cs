/*
 * Sends a changePersonInfo request with the person's token and device id, plus appearance fields:
 * name, gender, skin color, face and hair color. The reply lists person ids, and any parsed reply
 * returns true.
 */
using System;
using UnityEngine; 

[System.Serializable]
public class ChangePersonInfo
{
    public long personId;
}

[System.Serializable]
public class ChangePersonInfoView
{
    public string cmd;
    public ChangePersonInfo[] data;
}

public class CmdChangePersonInfo : CommandProcessor
{
    public string personToken;
    public string personDeviceId;

    public string personName;
    public byte personGender;
    public string personSkinColor;
    public string personFace;
    public string personHairColor;

    public override bool ProcessCommand(string str)
    {
        var changePersonInfo = JsonUtility.FromJson<ChangePersonInfoView>(str);
        NetworkController nController = NetworkController.Instance;
        if (changePersonInfo != null)
        {
            foreach (var pInfo in changePersonInfo.data)
            {
 
            }
            return true;
        }

        // A null result from JsonUtility gives false.
        return false;
    }

   
    /// <summary>
    /// Omitted appearance strings default to empty and gender defaults to 1, so a call with only a
    /// token and device id still sets every field.
    /// </summary>
    public CmdChangePersonInfo Data(
        string persToken,
        string persDeviceId,
        string persName = "",
        byte persGender = 1,
        string persSkinColor = "",
        string persFace = "",
        string persHairColor = ""
        )
    {
        CommandName = "changePersonInfo";
        personToken = persToken;
        personDeviceId = persDeviceId;
        personName = persName;
        personGender = persGender;
        personSkinColor = persSkinColor;
        personFace = persFace;
        personHairColor = persHairColor;
        return this;
    }
}
