/*
 * A MonoBehaviour that survives scene loads. On Awake it copies apiKey and isDebug into
 * QuariToSettings, starts a banner download, and then checks every five seconds, loading again
 * while no banner is cached. Its static methods forward to QuariToBannerCache, which owns the
 * single shared banner they all return.
 */
using UnityEngine;
using PelteTra.Unity.Api;

public class QuariTo : MonoBehaviour {

    public bool isDebug;
    public string apiKey;

    private static BannerStatusCallback _callback;

    public void Awake()
    {
        DontDestroyOnLoad(gameObject);

        var settings = new QuariToInitSettings();
        settings.isDebug = isDebug;
        settings.apiKey = apiKey;
        Initialize(settings);
        // The first check runs five seconds after Awake and then every five seconds. The method is
        // looked up by name, so renaming CheckToReloadCach needs this string changed too.
        InvokeRepeating("CheckToReloadCach", 5.0f, 5.0f);
    }

    /// <summary>
    /// Init system of QuariTo. Required.
    /// </summary>
    /// <param name="settings">Settings.</param>
    private static void Initialize(QuariToInitSettings settings)
    {
        //Set settings
        QuariToSettings.SetSettings(settings);
        //Download banner image
        QuariToBannerCache.Load();
    }

    private void CheckToReloadCach()
    {
        if (!QuariToBannerCache.HasCache())
            QuariToBannerCache.Load();
    }

    public static BannerObject Show()
    {
        return QuariToBannerCache.Show();
    }


    public static BannerObject Load()
    {
        return QuariToBannerCache.Load();
    }

    /// <summary>
    /// Show runs only after a successful load; a failed load does nothing further.
    /// </summary>
    public static BannerObject LoadAndShowAds()
    {
        return Load()
            .OnLoad((bool isLoad) =>
        {
            if (isLoad)
                Show();
        });
    }

    public static void Hide()
    {
        QuariToBannerCache.Hide();
    }
}
