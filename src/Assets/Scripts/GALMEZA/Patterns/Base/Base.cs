using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// The GALMEZA library's file, bit and text helpers that the older game calls as Base.*; its XML helpers are GALMEZA.Patterns.Base.XmlSerial.
/// </summary>
public static class Base
{
    /// <summary>
    /// Reads a file of the streaming assets (a URL through WWW, as on Android) and hands its text to onLoaded.
    /// </summary>
    public static IEnumerator GetFileInStreamingAssets(string path, Action<string> onLoaded)
    {
        if (!path.Contains("://"))
        {
            yield return null;
            if (File.Exists(path))
            {
                onLoaded(File.ReadAllText(path));
            }
            else
            {
                Debug.LogWarning("Can't load " + path);
            }
            yield break;
        }
        var www = new WWW(path);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            onLoaded(www.text);
        }
        else
        {
            Debug.LogWarning("Can't load " + path + ": " + www.error);
        }
    }

    public static T StringToEnum<T>(this string value)
    {
        return (T)Enum.Parse(typeof(T), value, true);
    }

    public static BitArray ToBitArray(this int value)
    {
        return new BitArray(new[] { value });
    }

    public static string ToBitString(this BitArray bits)
    {
        var text = new StringBuilder(bits.Length);
        foreach (bool bit in bits)
        {
            text.Append(bit ? '1' : '0');
        }
        return text.ToString();
    }

    public enum SaveMode
    {
        Rewrite
    }

    /// <summary>
    /// Downloads url; hands its text to onText and its bytes to onBytes, or the error to onError.
    /// </summary>
    public static IEnumerator WWWLoad(string url, Action<string> onError, Action<byte[]> onBytes, Action<string> onText)
    {
        var www = new WWW(url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning("Can't load " + url + ": " + www.error);
            if (onError != null)
            {
                onError(www.error);
            }
            yield break;
        }
        if (onBytes != null)
        {
            onBytes(www.bytes);
        }
        if (onText != null)
        {
            onText(www.text);
        }
    }

    public static void SaveFile(byte[] data, string path, SaveMode mode)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, data);
    }
}
