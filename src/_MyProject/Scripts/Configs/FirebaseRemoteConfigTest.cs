/*
 * Keeps Firebase Remote Config in step with a local XML copy of the last fetched values. On Start,
 * defaults come from that file or, if it is absent, from the built-in dictionary, and only then is
 * a fetch started, so reads work before the network answers. A successful fetch activates the new
 * values and writes them back to the file; a failed one re-applies the defaults. GetString and
 * IsInited read the Firebase keys when any exist and the static dictionary otherwise.
 */
using Firebase.RemoteConfig;
using GALMEZA.Patterns;
using GALMEZA.Patterns.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;

public class FirebaseRemoteConfigTest : Singleton<FirebaseRemoteConfigTest>
{
    /// <summary>
    /// Appended to Application.persistentDataPath to form the one file path used by both saving and
    /// loading.
    /// </summary>
    public const string SAVE_PATH = "/RemoteConfig";

    /// <summary>
    /// Non-null while a fetch is in flight; Fetch returns early then, and FetchComplete clears it
    /// at its end.
    /// </summary>
    private Task _fetch;
    /// <summary>
    /// Pairs last written to or read from the file.
    /// </summary>
    public Pair[] SettedPairs;

    /// <summary>
    /// Fallback values; LoadFromFile replaces this whole dictionary with the file's contents.
    /// </summary>
    private static Dictionary<string, object> _defaultsValues = new Dictionary<string, object>()
  {
     {  "production_ip",   "http://203.0.113.10:8090"},
     {  "statistics_ip",   "http://203.0.113.11"},
  };

    public static bool IsInited
    {
        get
        {
            return FirebaseRemoteConfig.Keys.Any() ||
                _defaultsValues.Any();
        }
    }


    private void Start()
    {
        SetDefualts();
        Fetch();
    }

    private void Fetch()
    {
        if (_fetch != null)
            return;

        // A zero cache expiration asks for fresh values on every fetch instead of reusing cached
        // ones.
        _fetch = FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
        // Runs the callback on the captured synchronization context, Unity's main thread when
        // called from Start, so the Unity calls in FetchComplete are made there.
        _fetch.ContinueWith(FetchComplete, TaskScheduler.FromCurrentSynchronizationContext());
    }

    public static string GetString(string key)
    {
        // If Firebase has no keys, the value comes from the dictionary, where a missing key throws
        // KeyNotFoundException.
        if (FirebaseRemoteConfig.Keys.Any())
            return FirebaseRemoteConfig.GetValue(key).StringValue;

        return _defaultsValues[key] as string;
    }

    private void SetDefualts()
    {
        if (!LoadFromFile())
        {
            Debug.LogWarning("[Remote Config] Settings Defaults");
            FirebaseRemoteConfig.SetDefaults(_defaultsValues);
        }
        Log();
    }

    private void FetchComplete(Task fetchTask)
    {
        if (fetchTask.IsCanceled)
            Debug.Log("[Remote Config] Fetch canceled.");
        else if (fetchTask.IsFaulted)
            Debug.Log("[Remote Config] Fetch encountered an error.");
        else if (fetchTask.IsCompleted)
            Debug.Log("Fetch completed successfully!");

        // The outcome is read from Info rather than the task, so the logging above does not decide
        // what happens next.
        switch (FirebaseRemoteConfig.Info.LastFetchStatus)
        {
            case LastFetchStatus.Success:
                FirebaseRemoteConfig.ActivateFetched();
                SaveToFile();
                Debug.Log("[Remote Config] Remote data loaded and ready.");
                Log();
                break;
            case LastFetchStatus.Failure:
                switch (FirebaseRemoteConfig.Info.LastFetchFailureReason)
                {
                    case FetchFailureReason.Error:
                        Debug.Log("[Remote Config] Fetch failed for unknown reason");
                        break;
                    case FetchFailureReason.Throttled:
                        Debug.Log("[Remote Config] Fetch throttled until " + FirebaseRemoteConfig.Info.ThrottledEndTime);
                        break;
                }
                // Re-applies the file or built-in defaults after a failed fetch.
                SetDefualts();

                break;
            case LastFetchStatus.Pending:
                Debug.Log("[Remote Config] Latest Fetch call still pending.");
                break;
        }

        _fetch = null;
    }

    [ContextMenu("Log Keys")]
    private void Log()
    {
        Debug.Log("[Remote Config] Keys " + FirebaseRemoteConfig.Keys.Count());
        foreach (var key in FirebaseRemoteConfig.Keys)
        {
            Debug.Log(key + " " + FirebaseRemoteConfig.GetValue(key).StringValue);
        }
    }

    private void SaveToFile()
    {
        Debug.Log("[RemoteConfig]  SaveToFile ");
        Pair[] pairs = new Pair[FirebaseRemoteConfig.Keys.Count()];
        int i = 0;
        foreach (var key in FirebaseRemoteConfig.Keys)
        {
            pairs[i] = new Pair(key, FirebaseRemoteConfig.GetValue(key).StringValue);
            i++;
        }

        // An empty key set returns here, leaving the saved file and SettedPairs unchanged.
        if (pairs.Length == 0)
            return;

        SettedPairs = pairs;

        XmlSerial.WriteXml(Application.persistentDataPath + SAVE_PATH, new PairArray(pairs), false);
        Log();
    }

    private bool LoadFromFile()
    {
        Debug.Log("[RemoteConfig]  File.Exists " + System.IO.File.Exists(Application.persistentDataPath + SAVE_PATH));
        if (!System.IO.File.Exists(Application.persistentDataPath + SAVE_PATH))
        {
            return false;
        }

        var data = XmlSerial.ReadXml<PairArray>(Application.persistentDataPath + SAVE_PATH);

        SettedPairs = data.pairs;

        var dictionary = new Dictionary<string, object>();
        foreach (Pair pair in data.pairs)
        {
            // Add throws on a repeated key.
            dictionary.Add(pair.key, pair.value);
        }

        _defaultsValues = dictionary;

        FirebaseRemoteConfig.SetDefaults(dictionary);

        return true;

    }
}
