using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameItems;
using DevToDev;
using HelperSystem;
using Advertise;

#if UNITY_ADS
using UnityEngine.Advertisements;
#endif

using UnityEngine.Events;
using GameSettings;

public class LevelLoader : MonoBehaviour
{
    private const string PLACEMENT_ID = "exitFromGamescene";
    public static LevelLoader Instance;
    public static string LevelToLoad;

    public void LoadLevelAdditive(string name)
    {
        SceneManager.LoadScene(name, LoadSceneMode.Additive);

    }

    public void SetLow(bool state)
    {
        SettingsController.ForceLow = state;
    }

    public static void LoadLevel(string name, bool isNewGame = false)
    {
        LevelToLoad = name;
        SceneManager.LoadScene("loadingScene");
        if (name == "GameScene")
        {
            CustomEventParams eParams = new CustomEventParams();
            eParams.AddParam("language", SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
            eParams.AddParam("hints", HelperController.Instance.IsHelperEnabled ? "1" : "0");
            eParams.AddParam("Loaded", isNewGame ? "New" : "Saved");

            DevToDev.Analytics.CustomEvent("Game Started", eParams);
        }
    }

    private void Awake()
    {
        Instance = this;
    }

    public void LoadLevelUnstatic(string levelName)
    {
        SunController.SetTimeScale(1, 0);
        MySingleton.isNewGame = false;
        LoadLevel(levelName);
    }

    public void LoadLevelWithVerification(string name)
    {
        ErrorDialog.Instance.SetError("Are you sure, you want to quit the game?", () =>
             {
                 MySingleton.isNewGame = false;
                 SunController.SetTimeScale(1, 0);
                 LoadLevel(name);
                 ErrorDialog.Instance.SetActive(false);
                 SingletonMonoBehaviour<AdvertiseService>.Instance.ShowSkipableAds(PLACEMENT_ID);
             }, () => ErrorDialog.Instance.SetActive(false));
    }

    public void ShowOfferBannerAfterLoad(bool state)
    {
    }

    public void NewGame(string levelName)
    {
        SaveController.GlobalSaveId = 0;
        MySingleton.isNewGame = true;
        LoadLevel(levelName, true);
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
