/*
 * A generic JSON config loader. GetData reads the text from Resources under "Configs/" or from a
 * file in persistentDataPath. When that text is missing or empty, it logs an error and returns
 * default. Otherwise it hands the text to the overridable OnTextAssetLoaded, which deserializes it
 * with Json.NET.
 */
using System.IO;
using UnityEngine;
using Newtonsoft.Json;

namespace Core
{
	public class JsonDataService<T> : IDataService<T>
	{
		private const string DEFAULT_PATH = "Configs/";

		protected string _configName;
        private bool _loadFromResources = true;

		/// <summary>
		/// The single-argument form always loads from Resources.
		/// </summary>
		public JsonDataService(string fileName) : this (fileName, true)
		{
		}

		public JsonDataService(string fileName, bool loadFromResources)
		{
			this._configName = fileName;
            this._loadFromResources = loadFromResources;
		}

        private string GetAsset()
        {
            string assetText = null;
            if (_loadFromResources)
            {
                // Resources paths carry no extension, so a config name "Shop" loads
                // "Configs/Shop".
                TextAsset jsonConfig = Resources.Load<TextAsset>(DEFAULT_PATH + _configName);
                assetText = jsonConfig != null ? jsonConfig.text : null;
            }
            else
            {
                // Files are read from the persistent data folder under the same config name; a
                // missing file leaves the text null.
                string configPath = Application.persistentDataPath + "/" + _configName;
                if (File.Exists(configPath))
                {
                    using (StreamReader reader = new StreamReader(configPath))
                    {
                        assetText = reader.ReadToEnd();
                    }
                }
            }           
            return assetText;
        }

		public T GetData()
		{			
            string assetTxt = GetAsset();

			if (string.IsNullOrEmpty(assetTxt))
			{
				Debug.LogError("can't find res: " + this._configName);

				return default(T);
			}

			return OnTextAssetLoaded(assetTxt);
		}

		/// <summary>
		/// Subclasses can override this to post-process the text before or instead of plain
		/// deserialization.
		/// </summary>
		protected virtual T OnTextAssetLoaded(string txt)
		{
			var result = JsonConvert.DeserializeObject<T>(txt);
			return result;
		}
	}
}
