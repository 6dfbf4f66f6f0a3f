using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The older game's content: the address of the content server (the "url" of contentserver.json in
/// persistentDataPath, the local machine otherwise) and the object that runs its downloads.
/// </summary>
public class ContentManager : MonoBehaviour
{
    private const string CONFIG_FILE = "contentserver.json";
    private const string LOCAL_SERVER = "http://127.0.0.1";

    private static ContentManager _instance;

    public static ContentManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ContentManager>();
            }
            if (_instance == null)
            {
                var go = new GameObject("ContentManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<ContentManager>();
            }
            return _instance;
        }
    }

    public static string SERVER_IP
    {
        get
        {
            var path = Path.Combine(Application.persistentDataPath, CONFIG_FILE);
            if (!File.Exists(path))
            {
                return LOCAL_SERVER;
            }
            var config = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path));
            string url;
            return config != null && config.TryGetValue("url", out url) ? url : LOCAL_SERVER;
        }
    }
}
