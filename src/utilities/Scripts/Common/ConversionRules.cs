using UnityEngine;
using System.Text;

/// <summary>
/// Правила конверсии между типами
/// </summary>
public static class ConversionRules
{
    /// <summary>
    /// Long to byte[]
    /// </summary>
    public static byte[] LongToBytes(long l)
    {
        // Big-endian, most significant byte first. For example 0x0102 becomes 00 00 00 00 00 00 01
        // 02.
        var result = new byte[8];
        for (int i = 7; i >= 0; i--)
        {
            result[i] = (byte)(l & 0xFF);
            l >>= 8;
        }
        return result;
    }
    /// <summary>
    /// byte[] to long
    /// </summary>
    public static long BytesToLong(byte[] b)
    {
        // Reads only the first 8 bytes, most significant first. A shorter array throws.
        long result = 0;
        for (int i = 0; i < 8; i++)
        {
            result <<= 8;
            result |= (b[i] & 0xFF);
        }
        return result;
    }


    /// <summary>
    /// Int to byte[]
    /// </summary>
    public static byte[] IntToBytes(int l)
    {
        var result = new byte[4];
        for (int i = 3; i >= 0; i--)
        {
            // The shift is arithmetic and only the low byte is taken each step, so -1 gives FF FF
            // FF FF.
            result[i] = (byte)(l & 0xFF);
            l >>= 8;
        }
        return result;
    }
    /// <summary>
    /// byte[] to int
    /// </summary>
    public static int BytesToInt(byte[] b)
    {
        int result = 0;
        for (int i = 0; i < 4; i++)
        {
            result <<= 8;
            // The first byte's top bit ends up as the sign, so FF FF FF FF reads back as -1.
            result |= (b[i] & 0xFF);
        }
        return result;
    }


    /// <summary>
    /// Short to byte[]
    /// </summary>
    public static byte[] ShortToBytes(short l)
    {
        var result = new byte[2];
        for (int i = 1; i >= 0; i--)
        {
            result[i] = (byte)(l & 0xFF);
            l >>= 8;
        }
        return result;
    }
    /// <summary>
    /// byte[] to short
    /// </summary>
    public static short BytesToShort(byte[] b)
    {
        short result = 0;
        for (int i = 0; i < 2; i++)
        {
            result <<= 8;
            // The compound operators narrow back to short, so 80 00 reads as -32768.
            result |= (short)(b[i] & 0xFF);
        }
        return result;
    }

    /// <summary>
    /// Достать значение типа int из массива байт с указанным смещением
    /// </summary>
    /// <returns></returns>
    public static int GetIntFromBytes(byte[] arrBytes, int offset)
    {
        byte[] arrTmp = new byte[4];
        for (int i = 0; i < arrTmp.Length; i++)
        {
            // The array needs offset + 4 bytes, or the read throws IndexOutOfRangeException.
            arrTmp[i] = arrBytes[i + offset];
        }
        return ConversionRules.BytesToInt(arrTmp);
    }

    /// <summary>
    /// Достать значение типа short из массива байт с указанным смещением
    /// </summary>
    /// <returns></returns>
    public static short GetShortFromBytes(byte[] arrBytes, int offset)
    {
        byte[] arrTmp = new byte[2];
        for (int i = 0; i < arrTmp.Length; i++)
        {
            arrTmp[i] = arrBytes[i + offset];
        }
        return ConversionRules.BytesToShort(arrTmp);
    }

    /// <summary>
    /// Достать значение типа long из массива байт с указанным смещением
    /// </summary>
    /// <returns></returns>
    public static long GetLongFromBytes(byte[] arrBytes, int offset)
    {
        byte[] arrTmp = new byte[8];
        for (int i = 0; i < arrTmp.Length; i++)
        {
            arrTmp[i] = arrBytes[i + offset];
        }
        return ConversionRules.BytesToLong(arrTmp);
    }

    /// <summary>
    /// Достать значение типа string из массива байт с указанным смещением
    /// </summary>
    /// <returns></returns>
    public static string GetShortStringFromBytes(byte[] arrBytes, ref int offset)
    {
        // Layout is one length byte (0 to 255) followed by that many UTF-8 bytes, and offset moves
        // past both. For example 03 41 42 43 reads "ABC" and advances offset by 4.
        byte lengthString = arrBytes[offset];		//Length of string
        offset++;

        byte[] strBytes = new byte[lengthString];
        for (int i = 0; i < lengthString; i++)
        {
            strBytes[i] = arrBytes[i + offset];
        }
        offset += lengthString;
        return Encoding.UTF8.GetString(strBytes);
    }
}
