using UnityEngine;

namespace PelteTra.Unity.Api
{
	public static class QuariToSettings
	{

		public static string apiKey; //API-ключ, который вы можете взять в своем личном кабинете

        public static string appId 
        {
            get { 
                return Application.bundleIdentifier;
            } //Аndroid или iOS package приложения
        }
        public static string appVersion
        {
            get { 
                return Application.version;
            } //Версия приложения
        }

        public static string versionServer
        {
            get { 
                return "13";
            } //Версия SDK-плагина
        }
        
        public static QuariToTargetPlatform platform{ get { 
            #if UNITY_EDITOR 
                return QuariToTargetPlatform.EDITOR; 
            #elif UNITY_ANDROID
                return QuariToTargetPlatform.ANDROID; 
            #elif UNITY_IOS
                return QuariToTargetPlatform.IOS;
            #else
                return QuariToTargetPlatform.ANDROID;
            #endif
        }}

		public static bool isDebug; //Отладка

        // The ad network's address: the first line of QuariTo/data/server.txt in persistentDataPath; none without it.
        public static string server
        {
            get {
                var path = Application.persistentDataPath + "/QuariTo/data/server.txt";
                return System.IO.File.Exists(path) ? System.IO.File.ReadAllLines(path)[0].Trim().TrimEnd('/') : string.Empty;
            }
        }

        public static string userId {
            get {
                var u_id = PlayerPrefs.GetString("QuariToUserId", string.Empty);

                if (u_id == string.Empty)
                {
                    u_id = QuariToUtils.GenerateToken();
                    PlayerPrefs.SetString("QuariToUserId", u_id);
                    PlayerPrefs.Save();
                }

                return u_id;
            }
        }

        /// <summary>
        /// Set the settings.
        /// </summary>
        /// <param name="settings">Settings.</param>
        public static void SetSettings(QuariToInitSettings settings)
        {
            apiKey = settings.apiKey;
            isDebug = settings.isDebug;
        }
	}

}
