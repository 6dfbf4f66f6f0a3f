/*
 * Stores banner images as PNG files named by image ID in a Promo/banners folder under
 * persistentDataPath. Each image's width and height are recorded through CachedTexturesData, so
 * that a sprite of the right size can be rebuilt when it is read back. Every path built from an ID
 * is resolved and checked to stay inside that folder before any file is written, read or deleted.
 */
using System;
using System.IO;
using UnityEngine;

namespace GALMEZA.CrossPromo
{
	/// <summary>
	/// The 1280 by 720 defaults are what a sprite is read with when no dimensions were stored for
	/// an image.
	/// </summary>
	public class TextureData
	{
		public int Width = 1280;
		public int Height = 720;
	}

	public static class BannersCache
	{
		public const string BANNERS_CACHE_DATA_SAVE_KEY = "BannersCacheData";
		public const string BANNERS_FALDER = "/Promo/banners";
		private const string CACHING_FILE_FORMAT = ".png";

		public static string GetDirectory()
		{
			return Application.persistentDataPath + BANNERS_FALDER;
		}

		/// <summary>
		/// Throws ArgumentException when the ID resolves outside the folder, for example an ID
		/// containing "../" segments.
		/// </summary>
		public static string GetFullPath(string imageID, string formatKey)
		{
			string path = BuildPath(imageID, formatKey);
			if (!IsInsideDirectory(path))
			{
				throw new ArgumentException("Image ID must name a file inside the banners folder.", "imageID");
			}

			return path;
		}

		private static string BuildPath(string imageID, string formatKey)
		{
			return Application.persistentDataPath + "/Promo/banners/" + imageID + formatKey;
		}

		private static bool IsInsideDirectory(string path)
		{
			// The trailing separator stops a sibling folder such as ".../Promo/banners2" from
			// passing the prefix check.
			string baseDir = Path.GetFullPath(GetDirectory()).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
							 + Path.DirectorySeparatorChar;
			return Path.GetFullPath(path).StartsWith(baseDir, StringComparison.Ordinal);
		}

		public static void CacheImage(string imageID, Texture2D img)
		{
			FilesIOExtensions.CreateDirectoryIfNotExists(BannersCache.GetDirectory());

			// The file is written first, and the dimensions are recorded only after the write
			// returns.
			FilesIOExtensions.WriteTexture2DToPng(BannersCache.GetFullPath(imageID, CACHING_FILE_FORMAT), img);

			CachedTexturesData.UpdateTextureData(imageID, img);
		}

		public static bool IsImageCached(string imageID)
		{
			string path = BuildPath(imageID, CACHING_FILE_FORMAT);
			// Unlike GetFullPath, this returns false instead of throwing for an ID outside the
			// folder.
			return IsInsideDirectory(path) && File.Exists(path);
		}

		public static void RemoveImageFromCache(string imageID)
		{
			// File.Delete does not throw when the file is missing, so removing an uncached image
			// still clears its stored dimensions.
			File.Delete(BannersCache.GetFullPath(imageID, CACHING_FILE_FORMAT));
			CachedTexturesData.RemoveTextureData(imageID);
		}

		public static string[] GetCachedFilesNames()
		{
			return FilesIOExtensions.GetCachedFilesNames(BannersCache.GetDirectory(), "*" + CACHING_FILE_FORMAT);
		}

		public static bool GetSprite(string imageID, out Sprite sprite)
		{
			// Uses the stored dimensions, or the 1280 by 720 defaults if none were recorded.
			return BannersCache.GetSprite(imageID, CachedTexturesData.GetTextureData(imageID), out sprite);
		}

		public static bool GetSprite(string imageID, TextureData textureData, out Sprite sprite)
		{
			return BannersCache.GetSprite(imageID, textureData.Width, textureData.Height, out sprite);
		}

		public static bool GetSprite(string imageID, int width, int height, out Sprite sprite)
		{
			return FilesIOExtensions.ReadSprite(BannersCache.GetFullPath(imageID, CACHING_FILE_FORMAT),
														 imageID, width, height, out sprite);
		}

	}

}
