/*
 * Drives a settings panel: Start wires buttons, toggles and the language dropdown to handlers that
 * store values through SettingsController, and each control also plays the shared click sound.
 * Toggle and dropdown states are loaded from stored settings before their listeners are attached,
 * so the first load neither saves the values again nor opens dialogs. The graphics quality is an
 * index from 0 to 5 into _localizeLabels, shown as localized text and refreshed whenever the panel
 * is enabled or the language changes. Closing through the exit button or the background applies
 * settings and hides the panel, and until the tutorial is finished LateUpdate keeps the panel
 * above its siblings.
 */
using System;
using System.Collections.Generic;
using Anal;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using Core.Settings;
using DarkTonic.MasterAudio;
using Networking;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI;
using SimpleUI.YesNoDialog;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SettingsUI : MonoBehaviour
{
    private static string FACEBOOK_URL = "https://www.facebook.com/ExampleGamePage/";
    private static string PRIVACYPOLICY_URL = "http://www.studio.example/privacy-policy/";

    [SerializeField] private Button _graphicBetter;
    [SerializeField] private Button _graphicLower;
    [SerializeField] private TextMeshProUGUI _graphicsTitle;

    [SerializeField] private Button _rulesButton;
    [SerializeField] private Button _supportButton;
    [SerializeField] private Button _agreementButton;
    [SerializeField] private Button _blogButton;

    [SerializeField] private Toggle _soundToggle;
    [SerializeField] private Toggle _musicToggle;
    [SerializeField] private Button _exitButton;
    [SerializeField] private Toggle _60FpsLockToggle;
    [SerializeField] private Button _resetProgress;
    [SerializeField] private Dropdown _languageDropDown;

    [SerializeField] private Button _background;
    [SerializeField] List<Dropdown.OptionData> _languages;
    /// <summary>
    /// Six labels for indices 0 to 5, the same range the clamps and bounds checks in GraphicsLevel
    /// and UpdateGraphicsTitle use.
    /// </summary>
    private string[] _localizeLabels = {"ultra_low_key", "low_key", "medium_key", "high_key", "ultra_high_key", "unbelivable_key"};

    private void OnEnable()
    {
        // Re-reads the stored preset on every enable, so the label shows the saved level rather
        // than whatever text was last set.
        UpdateGraphicsTitle();
    }

    private void Start()
    {
        // RemoveAllListeners clears only listeners added from script, not ones set in the
        // Inspector; each control gets its handler first and the click sound second.
        _graphicBetter.onClick.RemoveAllListeners();
        _graphicBetter.onClick.AddListener(() => { GraphicsLevel(1); });
        _graphicBetter.onClick.AddListener(PlayGUISound);

        _graphicLower.onClick.RemoveAllListeners();
        _graphicLower.onClick.AddListener(() => { GraphicsLevel(-1); });
        _graphicLower.onClick.AddListener(PlayGUISound);

        // Setting isOn fires onValueChanged, so the stored state is applied before SetSound is
        // attached; in the other order, loading the view would write the setting back and play a
        // sound.
        SetSoundToggleStartView();
        _soundToggle.onValueChanged.RemoveAllListeners();
        _soundToggle.onValueChanged.AddListener(SetSound);
        _soundToggle.onValueChanged.AddListener(value => { PlayGUISound(); });

        _musicToggle.onValueChanged.RemoveAllListeners();
        _musicToggle.onValueChanged.AddListener(SetMusic);
        _musicToggle.onValueChanged.AddListener(value => { PlayGUISound(); });

        // Same ordering as the sound toggle: otherwise restoring the view would call SetFpsLock
        // and show the restart dialog as soon as the panel opens.
        SetFpsLockView();
        _60FpsLockToggle.onValueChanged.RemoveAllListeners();
        _60FpsLockToggle.onValueChanged.AddListener(SetFpsLock);
        _60FpsLockToggle.onValueChanged.AddListener(value => PlayGUISound());

        _resetProgress.onClick.RemoveAllListeners();
        _resetProgress.onClick.AddListener(ResetProgress);
        _resetProgress.onClick.AddListener(PlayGUISound);

        _exitButton.onClick.RemoveAllListeners();
        _exitButton.onClick.AddListener(Exit);
        _exitButton.onClick.AddListener(PlayGUISound);

        // SetDropDown assigns value before these listeners exist, so loading the saved language
        // does not save it again. Listeners run in the order added, so the language is switched
        // before the graphics title is localized again.
        SetDropDown();
        _languageDropDown.onValueChanged.AddListener(DropDownHandler);
        _languageDropDown.onValueChanged.AddListener(value => PlayGUISound());
        _languageDropDown.onValueChanged.AddListener(s => { UpdateGraphicsTitle(); });

        _background.onClick.RemoveAllListeners();
        _background.onClick.AddListener(Exit);
        _background.onClick.AddListener(PlayGUISound);
        SetGraphics();

        _rulesButton.onClick.AddListener(() =>
        {
            Application.OpenURL(PRIVACYPOLICY_URL);
            PlayGUISound();
        });
        _supportButton.onClick.AddListener(PlayGUISound);
        _supportButton.onClick.AddListener(SendEmail);

        _agreementButton.onClick.AddListener(() =>
        {
            Application.OpenURL(PRIVACYPOLICY_URL);
            PlayGUISound();
        });

        _blogButton.onClick.AddListener(() =>
        {
            AnalManager.OnFBClick();
            Application.OpenURL(FACEBOOK_URL);
            PlayGUISound();
        });
    }

    /// <summary>
    /// Builds a diagnostic dialog with the device identifier, the social id (empty when not
    /// authenticated) and the session token, each on its own line.
    /// </summary>
    private void ShowPlayerInfo()
    {
        YesNoDialog.Show("INFO", $"deviceGUID:{SystemInfo.deviceUniqueIdentifier}{Environment.NewLine} " +
                                 $"SocialID: {(SocialManager.ISocial.IsAuthenticated() ? SocialManager.ISocial.GetId() : string.Empty)}{Environment.NewLine} " +
                                 $"Token: {TokenManager.Token}{Environment.NewLine}", "OK");
    }

    private void SetGraphics()
    {
        // Rounds the stored float to the nearest index, e.g. 2.6 becomes 3, which selects
        // "high_key".
        var currentLevel = Mathf.RoundToInt(SettingsController.GetSettingsByType(SettingsController.SettingsType.GlobalSettings));
        _graphicsTitle.text = GameLocalization.Localize(_localizeLabels[currentLevel]);
        Debug.Log(GameLocalization.Localize(_localizeLabels[currentLevel]));
    }

    private void GraphicsLevel(int counter)
    {
        // A missing preset key defaults to 3, and the rounded value is clamped to 0 to 5 before
        // the step is added.
        var curLevel = Mathf.Clamp(Mathf.RoundToInt(PlayerPrefs.GetFloat(SettingsController.SettingsType.GlobalSettings + "_preset", 3)), 0, 5);
        curLevel += counter;
        // Steps past either end are ignored: at level 5, pressing better gives 6 and returns
        // without saving or changing the title.
        if (curLevel < 0 || curLevel > 5)
        {
            return;
        }
        SettingsController.SetSettingsByType(SettingsController.SettingsType.GlobalSettings, curLevel);
        UpdateGraphicsTitle(curLevel);
    }

    private void ResetProgress()
    {
        UnitySharedLogic.Instance.DeleteSave();
    }

    private void UpdateGraphicsTitle()
    {
        var currentLevel = Mathf.Clamp(Mathf.RoundToInt(PlayerPrefs.GetFloat(SettingsController.SettingsType.GlobalSettings + "_preset", 3)), 0, 5);
        UpdateGraphicsTitle(currentLevel);
    }

    private void UpdateGraphicsTitle(int currentLevel)
    {
        Debug.Log(string.Format("current graphics level {0}", currentLevel));
        _graphicsTitle.text = GameLocalization.Localize(_localizeLabels[currentLevel]);
    }

    private void SetSound(bool value)
    {
        const SettingsController.SettingsType type = SettingsController.SettingsType.SoundLevel;
        // The mapping is inverted: toggle on stores 0 and off stores 1. SetSoundToggleStartView
        // reads it back as on whenever the stored value is below 1.
        var level = value ? 0 : 1;
        SettingsController.SetSettingsByType(type, level);
        // Applies the sound settings right after storing, so the new level takes effect without
        // closing the panel.
        SettingsController.ApplySoundSettings();
    }

    private void SetSoundToggleStartView()
    {
        _soundToggle.isOn = SettingsController.GetSettingsByType(SettingsController.SettingsType.SoundLevel) < 1f;
    }

    private void SetPostProcess(bool value)
    {
        SettingsController.SetSettingsByTypeAsBool(SettingsController.SettingsType.Postprocessing, value);
        YesNoDialog.Show(
            GameLocalization.Localize("warning_key"),
            GameLocalization.Localize("changes_apply_after_game_restart"),
            GameLocalization.Localize("ok_key"));
    }

    private void SetFpsLock(bool value)
    {
        SettingsController.SetSettingsByTypeAsBool(SettingsController.SettingsType.FpsLock, value);
        YesNoDialog.Show(
            GameLocalization.Localize("warning_key"),
            GameLocalization.Localize("changes_apply_after_game_restart"),
            GameLocalization.Localize("ok_key"));
    }

    private void SetFpsLockView()
    {
        _60FpsLockToggle.isOn = SettingsController.GetSettingsByTypeAsBool(SettingsController.SettingsType.FpsLock);
    }

    private void LateUpdate()
    {
        // Only while the tutorial is incomplete, this moves the panel to the last sibling each
        // frame, which draws it above the other UI under the same parent. It does not move when
        // the WaitingPopUp is already last, so that popup stays on top.
        if (!UnitySharedLogic.Instance.SharedLogic.Get<TutorialModule>()
            .IsTutorialCompleted() && !SingletonMonoBehaviour<SimpleUI.SimpleUI>.Instance.IsLastActiveSibling<WaitingPopUp>())
        {
            transform.SetAsLastSibling();
        }
    }

    private void SetMusic(bool value)
    {
    }

    private void SetDropDown()
    {
        _languageDropDown.AddOptions(_languages);
        // The dropdown index doubles as the LanguageType value, so the order of _languages must
        // follow that enum's order.
        _languageDropDown.value = (int) SettingsController.GetSettingsByType(SettingsController.SettingsType.LanguageNumber);
        _languageDropDown.RefreshShownValue();
        // Applies the saved language at startup, not only when the user picks one.
        GameLocalization.ChangeLanguage((GameLocalization.LanguageType) _languageDropDown.value);
    }

    private void DropDownHandler(int value)
    {
        var type = (GameLocalization.LanguageType) value;
        SettingsController.SetSettingsByType(SettingsController.SettingsType.LanguageNumber, value);
        GameLocalization.ChangeLanguage(type);
    }

    private void SendEmail()
    {
        var email = "help@studio.example";
        // Subject and body are escaped separately, because the address and the ? and & separators
        // must stay unescaped for the mailto link to parse.
        var subject = MyEscapeURL($"Survival Island: EVO help request {TokenManager.Token}");
        var body = MyEscapeURL("Describe your problem here.");
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    private static string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    private void PlayGUISound()
    {
        MasterAudio.PlaySound("GUI (1)");
    }

    private void Exit()
    {
        // Settings are applied before hiding, so changes made in the panel take effect whether the
        // exit button or the background closes it.
        SettingsController.ApplySettings();
        gameObject.SetActive(false);
    }
}
