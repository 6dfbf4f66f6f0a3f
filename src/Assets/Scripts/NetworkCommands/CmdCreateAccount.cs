/*
 * Creates an account along two paths. In the JSON path, Data fills public fields for a newAccount
 * request and ProcessCommand(string) stores the returned token on NetworkController. In the binary
 * path, MemoryData writes a length-prefixed UTF-8 record and ProcessCommand(byte[]) reads an
 * 8-byte account id from the reply. Either success path sets NetworkController.AccountTokenReady.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Debug = UnityEngine.Debug;

[System.Serializable]
public class CreateNewAccountInfoView
{
    public string cmd;
    public CreateNewAccountInfo[] data;
}

[System.Serializable]
public class CreateNewAccountInfo
{
    public string accountToken;
}

class CmdCreateNewAccount : CommandProcessor
{
    public string accountName;
    public string accountLogin;
    public string accountPassword;
    public string accountEMail;
    public string accountPhone;
    public string accountUid;
    public float money;
    public string accountDeviceId;

    public override bool ProcessCommand(string str)
    {
        var resView = JsonUtility.FromJson<CreateNewAccountInfoView>(str);
        NetworkController nController = NetworkController.Instance;
        if (resView != null)
        {
            foreach (var newAccountInfo in resView.data)
            {
                // Null tokens are skipped; with several entries the last non-null token wins.
                if (newAccountInfo.accountToken != null)
                {
                    nController.AccountToken = newAccountInfo.accountToken;
                }
            }

            // Checks the controller's token, which may still hold an earlier value, so ready can
            // be raised even when this reply carried no token.
            if (nController.AccountToken != null)
            {
                nController.AccountTokenReady = true;
            }
            return true;
        }

        return false;
    }

    public override bool ProcessCommand(byte[] bytes)
    {
        // GetAccountID takes the bytes at offsets 1 through 8 of the reply, and BytesToLong turns
        // them into the id.
        var accountId = ConversionRules.BytesToLong(GetAccountID(bytes));
        NetworkController nController = NetworkController.Instance;
        // Only a positive id counts as success; 0 or a negative id leaves the controller untouched
        // and returns false.
        if (accountId > 0)
        {
            nController.AccountId = accountId;
            nController.AccountTokenReady = true;
            return true;
        }

        return false;
    }

    public CmdCreateNewAccount Data(
        string accName,
        string accLogin,
        string accPassword,
        string accEMail,
        string accPhone,
        string accUid,
        float accMoney,
        string accDeviceId)
    {
        CommandName = "newAccount";
        accountName = accName;
        accountLogin = accLogin;
        accountPassword = accPassword;
        accountEMail = accEMail;
        accountPhone = accPhone;
        accountUid = accUid;
        money = accMoney;
        accountDeviceId = accDeviceId;
        return this;
    }

    public MemoryStream MemoryData(string accName,
        string accLogin,
        string accPassword,
        string accEMail,
        string accPhone,
        string accUid,
        float accMoney,
        string accDeviceId)
    {
        CommandName = "newAccount";
        Encoding encoder = Encoding.UTF8;
        // size only sets the stream's initial capacity. MemoryStream grows as bytes are written,
        // so the output does not depend on it. It starts at 1 for the leading marker byte.
        var size = 1;

        // Each prefix holds the UTF-8 byte count, not the character count. Example: "Bob" gives 3,
        // and "é" alone gives 2. Counts above 32767 wrap negative under the unchecked Int16 cast,
        // and a null string throws here.
        var accNameSisCount = ConversionRules.ShortToBytes((Int16) encoder.GetByteCount(accName));
        size += 1;
        var accNameBytes = encoder.GetBytes(accName);
        size += accName.Length;

        var accLoginSisCount = ConversionRules.ShortToBytes((Int16) encoder.GetByteCount(accLogin));
        size += 1;
        var accLoginBytes = encoder.GetBytes(accLogin);
        size += accLoginBytes.Length;

        var accPasswordSisCount = ConversionRules.ShortToBytes((Int16) encoder.GetByteCount(accPassword));
        size += 1;
        var accPasswordBytes = encoder.GetBytes(accPassword);
        size += accPassword.Length;

        var accEMailSisCount = ConversionRules.ShortToBytes((Int16) encoder.GetByteCount(accEMail));
        size += 1;
        var accEMailBytes = encoder.GetBytes(accEMail);
        size += accEMail.Length;

        var accPhoneSisCount = ConversionRules.ShortToBytes((Int16) encoder.GetByteCount(accPhone));
        size += 1;
        var accPhoneBytes = encoder.GetBytes(accPhone);
        size += accPhone.Length;

        var accDeviceIdSisCount = ConversionRules.ShortToBytes((Int16) encoder.GetByteCount(accDeviceId));
        size += 1;
        var accDeviceIdBytes = encoder.GetBytes(accDeviceId);
        size += accDeviceId.Length;

        var commandData = new MemoryStream(size);
        // Layout: marker byte 1, then name, login, password, e-mail, phone and device id in that
        // order, each written as a count prefix followed by that many bytes.
        commandData.WriteByte((byte) 1);
        commandData.Write(accNameSisCount, 0, accNameSisCount.Length);
        commandData.Write(accNameBytes.ToArray(), 0, accNameBytes.Length);
        commandData.Write(accLoginSisCount, 0, accLoginSisCount.Length);
        commandData.Write(accLoginBytes, 0, accLoginBytes.Length);
        commandData.Write(accPasswordSisCount, 0, accPasswordSisCount.Length);
        commandData.Write(accPasswordBytes, 0, accPasswordBytes.Length);
        commandData.Write(accEMailSisCount, 0, accEMailSisCount.Length);
        commandData.Write(accEMailBytes, 0, accEMailBytes.Length);
        commandData.Write(accPhoneSisCount, 0, accPhoneSisCount.Length);
        commandData.Write(accPhoneBytes, 0, accPhoneBytes.Length);
        commandData.Write(accDeviceIdSisCount, 0, accDeviceIdSisCount.Length);
        commandData.Write(accDeviceIdBytes, 0, accDeviceIdBytes.Length);

        // The stream is closed before it is returned. A caller can still take its bytes with
        // ToArray but can no longer read it as a stream.
        commandData.Close();
        return commandData;
    }

    private byte[] GetAccountID(byte[] data)
    {
        // Reads exactly 8 bytes at offsets 1 to 8, skipping the first byte; data shorter than 9
        // bytes throws IndexOutOfRangeException.
        var accId = new byte[8];
        for (var i = 0; i < accId.Length; i++)
        {
            accId[i] = data[i + 1];
        }
        return accId;
    }
}
