/*
 * Creates a character in two ways. Data fills fields for a JSON "newPerson" request, while
 * MemoryData builds a binary packet that starts with type byte 2. A JSON reply puts a person token
 * on NetworkController and raises PersonTokenReady. A binary reply yields a positive id, which is
 * stored as NetworkController.PersonId.
 */
using System.Text;
using UnityEngine;
using System.IO;

/// <summary>
/// Создание персонажа
/// </summary>
public class CmdCreateNewPerson : CommandProcessor
{
    public string accountToken;
    public string personDeviceId;
    public string personName;
    public int personGender;
    public string personSkinColor;
    public string personFace;
    public string personHairColor;

    public override bool ProcessCommand(string str)
    {
        CreateNewPersonInfoView data = JsonUtility.FromJson<CreateNewPersonInfoView>(str);
        var Networker = NetworkController.Instance;

        if (data != null)
        {
            foreach (CreateNewPersonInfo info in data.data)
            {
                // Entries with a null token are skipped, so the last non-null token wins. If none
                // arrives, the earlier value stays.
                if (info.personToken != null)
                    Networker.PersonToken = info.personToken;
            }
            
            // This checks the stored token, not this reply, so a token kept from earlier also
            // raises the flag.
            if (Networker.PersonToken != null)
                Networker.PersonTokenReady = true;
            
            return true;
        }
        return false;
    }

    public override bool ProcessCommand(byte[] bytes)
    {
        // The whole reply goes through ConversionRules.BytesToLong. A result of zero or less
        // returns false and leaves PersonId as it was.
        long accountId = ConversionRules.BytesToLong(bytes);
        if (accountId > 0)
        {
            NetworkController.Instance.PersonId = accountId;
            return true;
        }
        return false;
    }

    public CmdCreateNewPerson Data(string token, string deviceId, string name, int gender, string skinColor, string face, string hairColor)
    {
        CommandName = "newPerson";
        accountToken = token;
        personDeviceId = deviceId;
        personName = name;
        personGender = gender;
        personSkinColor = skinColor;
        personFace = face;
        personHairColor = hairColor;
        return this;
    }

    /// <summary>
    /// Данные для загрузки на сервер
    /// </summary>
    /// <param name="name">имя</param>
    /// <param name="gender">пол</param>
    /// <param name="skinColor">цвет кожи</param>
    /// <param name="face">тип лица</param>
    /// <param name="accountId">идентификатор аккаунта</param>
    public MemoryStream MemoryData(string name, byte gender, byte skinColor, byte face, long accountId)
    {
        // Packet layout: type byte 2, account id bytes, name length, UTF-8 name, length of the
        // appearance block, and then that block. The block holds gender, skin color and face, each
        // widened to short.
        CommandName = "newPerson";

        // 1 -- длина буфера output
        int outputLength = 1;

        // 2 -- идентификатор аккаунта
        byte[] accountIdByte = ConversionRules.LongToBytes(accountId);
        outputLength += accountIdByte.Length;

        // 3 -- длина имени
        byte[] nameLength = ConversionRules.ShortToBytes((short)Encoding.UTF8.GetByteCount(name));
        outputLength += 1;

        // 4 -- имя
        System.Text.Encoding enc = System.Text.Encoding.UTF8;
        // The name length counts UTF-8 bytes, not characters. "Ann" gives 3, while each Cyrillic
        // letter takes 2 bytes, so "Аня" gives 6.
        byte[] nameByte = enc.GetBytes(name);
        outputLength += nameByte.Length;

        // 5 -- человек
        MemoryStream peopleMap = new MemoryStream(3);
        byte[] _b = ConversionRules.ShortToBytes(gender);
        peopleMap.Write(_b, 0, _b.Length);
        _b = ConversionRules.ShortToBytes(skinColor);
        peopleMap.Write(_b, 0, _b.Length);
        _b = ConversionRules.ShortToBytes(face);
        peopleMap.Write(_b, 0, _b.Length);
        // ToArray still returns the contents after Close, so the block can be closed first.
        peopleMap.Close();
        byte[] peopleMapBytes = peopleMap.ToArray();
        byte[] peopleLength = ConversionRules.ShortToBytes((short)peopleMapBytes.Length);

        // outputLength only sets the initial capacity; the stream grows as writes need. The
        // returned stream is closed, but ToArray still reads it.
        MemoryStream output = new MemoryStream(outputLength);
        output.WriteByte(2);    // тип команды (CMD2)

        output.Write(accountIdByte, 0, accountIdByte.Length);
        output.Write(nameLength, 0, nameLength.Length);
        output.Write(nameByte, 0, nameByte.Length);
        output.Write(peopleLength, 0, peopleLength.Length);
        output.Write(peopleMapBytes, 0, peopleMapBytes.Length);
        output.Close();

        return output;
    }
}
