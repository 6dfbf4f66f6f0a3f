/*
 * Lists, writes and reads PNG image files for an on-disk image cache. GetCachedFilesNames turns a
 * folder's matching files into bare names, and WriteTexture2DToPng and ReadTexture2D convert
 * between a texture and PNG bytes on disk. ReadSprite builds on ReadTexture2D and is the only
 * method here that catches failures: it logs them and returns false instead of throwing.
 */
using System.IO;
using UnityEngine;

public static class FilesIOExtensions
{
    public const string PNG_KEY = ".png";
    public const string RIGHT_SLASH = "/";
    public const char ASTERISK_SYMBOL = '*';

    /// <summary>
    /// Getting list of files names in directory matching the search pattern
    /// </summary>
    public static string[] GetCachedFilesNames(string directory, string searchPattern)
    {
        // A missing directory yields an empty array rather than an exception, so callers can loop
        // over the result without checking first.
        string[] fullFileNames = !Directory.Exists(directory) ? new string[0] : Directory.GetFiles(directory, searchPattern);        
        string[] shortNames = new string[fullFileNames.Length];        
        for (var i = 0; i != fullFileNames.Length; ++i)
        {
            // Path and extension are stripped, e.g. "cache/a1.png" becomes "a1". Two files that
            // differ only by extension give duplicate names.
            shortNames[i] = Path.GetFileNameWithoutExtension(fullFileNames[i]);
        }        
        return shortNames;
    }

    public static void WriteTexture2DToPng(string filename, Texture2D img)
    {        
        byte[] bytes = img.EncodeToPNG();        
        File.WriteAllBytes(filename, bytes);
    }

    public static Texture2D ReadTexture2D(string path, string imageID, int width, int height)
    {
        byte[] byteArray = File.ReadAllBytes(path);
        Texture2D tex = new Texture2D(width, height);
        // LoadImage resizes the texture to the image's own dimensions, so width and height only
        // set the initial size.
        tex.LoadImage(byteArray);
        return tex;
    }

    public static bool ReadSprite(string path, string imageID, int width, int height,out Sprite sprite)
    {
        try
        {
            Texture2D tex = ReadTexture2D(path, imageID, width, height);
            // The rect spans the whole loaded texture and the pivot is its centre (0.5, 0.5).
            sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            return true;
        }
        catch (System.Exception ex)
        {
            Debug.Log("Failed to load sprite : " + ex.ToString());
            sprite = null;
            return false;
        }        
    }

    public static void CreateDirectoryIfNotExists(string dirPath)
    {
        DirectoryInfo dirInfo = new DirectoryInfo(dirPath);
        if (!dirInfo.Exists)
        {
            dirInfo.Create();
        }
    }
}
