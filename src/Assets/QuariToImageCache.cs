/*
 * Stores banner images as JPG files named by key under persistentDataPath/QuariTo/banners. It also
 * records each saved key and path in the XML list kept by ImageCacheCollection. Both loading and
 * saving resolve the path first and refuse any that falls outside the banners folder, so a key
 * such as "../x" yields no file.
 */
using UnityEngine;
using System;
using System.IO;
using PelteTra.Unity.Api;

namespace PelteTra.Unity.Api
{
    public static class QuariToImageCache
    {

        public static ImageCacheDataModel GetCache(string key)
        {
            var cacheCollection = ImageCacheCollection.LoadFromPersistentData();
            var cachedBanners = cacheCollection.CachedBanners;
            // Returns the first entry whose key matches exactly, or null if none does; the XML
            // file is read from disk on every call.
            var foundObject = cachedBanners.Find(x => x.key.CompareTo(key) == 0);
            return foundObject;
        }

        public static Texture2D LoadCachedImage(string key)
        {
            // Returns null when the path leaves the banners folder or no file exists.
            var path = GetPathJPG(key);
            if (!IsInBannerFolder(path))
                return null;
            var fileData = QuariToIO.LoadByte(path);
            if (fileData == null)
                return null;
            Texture2D tex = new Texture2D(Screen.width, Screen.height);
            tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.
            return tex;
        }

        public static void SaveCachedImage(string key, Texture2D img)
        {
            var path = GetPathJPG(key);
            if (!IsInBannerFolder(path))
                return;
            // Encodes at JPG quality 50 out of 100, trading image quality for file size.
            byte[] bytes = img == null ? null : img.EncodeToJPG(50);
            var dir = new DirectoryInfo(Application.persistentDataPath+"/QuariTo/banners");
            if (!dir.Exists) dir.Create();
            QuariToIO.SaveByte(bytes, path);
            
            var collection = ImageCacheCollection.LoadFromPersistentData();
            // A key saved twice gets two entries, and GetCache then returns the first.
            collection.CachedBanners.Add(new ImageCacheDataModel(key, path));
            
            ImageCacheCollection.SaveToPersistentData(collection);
        }

        public static string GetPathJPG(string key)
        {
            return string.Format ("{0}/QuariTo/banners/{1}.jpg", Application.persistentDataPath, key);
        }

        private static bool IsInBannerFolder(string path)
        {
            try
            {
                // The base path ends with exactly one separator, so a sibling folder such as
                // banners2 fails the prefix test. Example: .../banners/abc.jpg passes, while
                // .../banners/../x.jpg resolves to .../QuariTo/x.jpg and fails.
                var baseDir = Path.GetFullPath(Application.persistentDataPath + "/QuariTo/banners")
                    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                var fullPath = Path.GetFullPath(path);
                return fullPath.StartsWith(baseDir, StringComparison.Ordinal);
            }
            catch (Exception)
            {
                return false;
            }
        }

    }

}
