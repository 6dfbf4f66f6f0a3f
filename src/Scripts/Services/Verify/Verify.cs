/*
 * Fetches VerifyConfig from ContentManager.SERVER_IP as JSON and fills Timers,
 * PrimaryBillingServer and PrivacyPolicy. It then reports the outcome through Loaded, which sets
 * JsonLoaded and raises OnJsonLoaded. A download error, unparsable JSON, or a missing Timers or
 * PrimaryBillingServer section each report false.
 */
using System;
using GALMEZA.CrossPromo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The app's settings from the content server (the billing verification server and its timers, the privacy
/// policy), loaded once when the object starts; OnJsonLoaded tells whether they came.
/// </summary>
public class Verify : MonoBehaviour
{
    private const string FILE_NAME = "Verify/VerifyConfig";

    private static Verify _instance;

    /// <summary>
    /// Static, so it fires for whichever instance loads; subscribe before Start runs or check
    /// JsonLoaded, which is false both while loading and after a failure.
    /// </summary>
    public static event Action<bool> OnJsonLoaded;

    /// <summary>
    /// Finds an instance in the scene or creates a persistent one on first use; an instance found
    /// in the scene is not marked DontDestroyOnLoad here.
    /// </summary>
    public static Verify Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Verify>();
            }
            if (_instance == null)
            {
                var go = new GameObject("Verify");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<Verify>();
            }
            return _instance;
        }
    }

    public bool JsonLoaded { get; private set; }

    public VerifyTimers Timers { get; private set; }

    public JsonCollection PrimaryBillingServer { get; private set; }

    public string PrivacyPolicy { get; private set; }

    private void Start()
    {
        StartCoroutine(Base.WWWLoad(ContentManager.SERVER_IP + "/?file=" + FILE_NAME, error => Loaded(false), null, Parse));
    }

    private void Parse(string text)
    {
        JObject json;
        try
        {
            json = JObject.Parse(text);
        }
        catch (JsonException e)
        {
            Debug.LogWarning("The app's settings are not read: " + e.Message);
            Loaded(false);
            return;
        }
        if (json["Timers"] == null || json["PrimaryBillingServer"] == null)
        {
            Loaded(false);
            return;
        }
        Timers = json["Timers"].ToObject<VerifyTimers>();
        PrimaryBillingServer = json["PrimaryBillingServer"].ToObject<JsonCollection>();
        // PrivacyPolicy is optional: when absent it stays null and the load still succeeds.
        PrivacyPolicy = (string)json["PrivacyPolicy"];
        Loaded(true);
    }

    private void Loaded(bool isLoaded)
    {
        JsonLoaded = isLoaded;
        if (OnJsonLoaded != null)
        {
            OnJsonLoaded(isLoaded);
        }
    }
}
