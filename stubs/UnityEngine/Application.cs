// Stand-in for the Unity engine: UnityEngine.Application (data folders, version, quitting the player loop).
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Application
    {
        // Names the folder that holds persistentDataPath (and the saved PlayerPrefs); a new temporary folder otherwise.
        private const string PersistentDataPathVariable = "UNITY_PERSISTENT_DATA_PATH";

        private static string _persistentDataPath;

        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    string path = Environment.GetEnvironmentVariable(PersistentDataPathVariable);
                    if (string.IsNullOrEmpty(path))
                    {
                        // With no variable set, each process gets a new temporary folder, so saved
                        // data does not carry over to the next run, unlike Unity's fixed per-app
                        // folder.
                        path = Directory.CreateTempSubdirectory("unity-data-").FullName;
                    }
                    Directory.CreateDirectory(path);
                    _persistentDataPath = path;
                }
                return _persistentDataPath;
            }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static string version
        {
            get
            {
                Version v = (Assembly.GetEntryAssembly() ?? typeof(Application).Assembly).GetName().Version;
                // Taken from the entry assembly's version as major.minor.build, where Unity uses
                // the version set in Player Settings.
                return v == null ? "1.0" : v.Major + "." + v.Minor + "." + v.Build;
            }
        }

        public static string bundleIdentifier
        {
            get { return (Assembly.GetEntryAssembly() ?? typeof(Application).Assembly).GetName().Name; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static bool isPlaying
        {
            get { return true; }
        }

        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.NotReachable; }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                // Only four languages are recognised; every other culture gives Unknown, where
                // Unity names many more.
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "en":
                        return SystemLanguage.English;
                    case "pt":
                        return SystemLanguage.Portuguese;
                    case "ru":
                        return SystemLanguage.Russian;
                    case "es":
                        return SystemLanguage.Spanish;
                    default:
                        return SystemLanguage.Unknown;
                }
            }
        }

        public static int loadedLevel
        {
            get { return SceneManager.ActiveBuildIndex; }
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            EngineLoop.QuitRequested = true;
        }

        public static void LoadLevel(int index)
        {
            SceneManager.LoadScene(index, LoadSceneMode.Single);
        }

        public static void LoadLevelAdditive(string name)
        {
            SceneManager.LoadScene(name, LoadSceneMode.Additive);
        }
    }
}
