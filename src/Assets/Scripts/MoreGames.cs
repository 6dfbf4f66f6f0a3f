/*
 * Main-menu script. On start it clears the pending level name and hides the tutorial button. It
 * shows or hides the rate-us panel through a static event, and it opens store pages or quits.
 * Before opening any page it tells the advertise service to skip ads after rating.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;


public class MoreGames : MonoBehaviour
{
    private const string GP_URL = "https://play.google.com/store/apps/details?id=com.examplestudio.survivalgame";
    private const string GP_PREMIUM_URL = "https://play.google.com/store/apps/details?id=com.examplestudio.survivalgamepro";

    [SerializeField]
    private GameObject tutorialButton;

    [SerializeField]
    private GameObject rateUsPanel;

    /// <summary>
    /// Starts with an empty delegate, so invoking it never throws when no menu is enabled; each
    /// enabled instance subscribes in OnEnable and unsubscribes in OnDisable.
    /// </summary>
    public static event System.Action<bool> showRate = delegate { };

    private void OnEnable()
    {
        showRate += ShowRatePanel;
    }

    private void OnDisable()
    {
        showRate -= ShowRatePanel;
    }

    private void ShowRatePanel(bool state)
    {
        rateUsPanel.SetActive(state);
    }

    private void Start()
    {
        LevelLoader.LevelToLoad = string.Empty;
        tutorialButton.SetActive(false);
    }

    public static void ShowRateUs(bool state) { showRate(state); }

    public void SetInt(string name = "ShowRateUs")
    {
        PlayerPrefs.SetInt(name, 1);
    }

    public void OpenGPURL()
    {
        Advertise.AdvertiseService.Instance.SetIgnoreADAfterRateUs(true);

        Application.OpenURL(GP_URL);
    }

    public void OpenURL(string url)
    {
        Advertise.AdvertiseService.Instance.SetIgnoreADAfterRateUs(true);

        Application.OpenURL(url);
    }

    public void ExitButton()
    {
        Application.Quit();
    }
}
