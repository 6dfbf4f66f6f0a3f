/*
 * Loads a TextAsset from Resources by path and deserializes its JSON text into T; it returns
 * default when the asset is missing.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace GALMEZA
{
	
	public static class ResourcesExtensions
	{
		public static T GetData<T>(string path)
		{
			TextAsset asset = Resources.Load<TextAsset>(path);

			if (asset != null)
			{
				return JsonConvert.DeserializeObject<T>(asset.text);
			}

			return default(T);
		}
	}
}
