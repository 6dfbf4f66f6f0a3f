/*
 * Keeps each cached image's width and height in PlayerPrefs as JSON. The key is the prefix
 * followed by the image ID, for example "BannersCacheData" + "abc" gives "BannersCacheDataabc".
 * When no entry exists, the lookup returns a default TextureData.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace GALMEZA.CrossPromo
{
	public static class CachedTexturesData
	{
		public const string BANNERS_CACHE_DATA_SAVE_KEY = "BannersCacheData";

		private static string GetDataKey(string imageID)
		{
			return BANNERS_CACHE_DATA_SAVE_KEY + imageID;
		}

		private static void RemovePlayerPrefsKey(string key)
		{
			if (PlayerPrefs.HasKey(key))
			{
				PlayerPrefs.DeleteKey(key);
			}
		}

		public static void UpdateTextureData(string imageID, Texture2D img)
		{
			var bannerData = new TextureData
			{
				Width = img.width,
				Height = img.height
			};

			// This overwrites any earlier entry for the same ID, so re-caching an image updates
			// its size.
			PlayerPrefs.SetString(CachedTexturesData.GetDataKey(imageID), TextureDataToJson(bannerData));
		}

		public static TextureData GetTextureData(string imageID)
		{
			string key = CachedTexturesData.GetDataKey(imageID);

			if (!PlayerPrefs.HasKey(key))
			{
				// A missing key yields the 1280 by 720 defaults rather than null, so callers can
				// always read Width and Height.
				return new TextureData();
			}

			return TextureDataFromJson(PlayerPrefs.GetString(key));
		}

		public static void RemoveTextureData(string imageID)
		{
			RemovePlayerPrefsKey(CachedTexturesData.GetDataKey(imageID));
		}

		private static string TextureDataToJson(TextureData data)
		{
			return JsonConvert.SerializeObject(data);
		}

		private static TextureData TextureDataFromJson(string data)
		{
			return JsonConvert.DeserializeObject<TextureData>(data);
		}

	}

}
