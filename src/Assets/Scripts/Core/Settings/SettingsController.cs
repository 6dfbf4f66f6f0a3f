/*
 * Stores player settings in PlayerPrefs under two keys per setting: "<Type>_preset" holds the
 * value chosen in the UI, and the plain "<Type>" key holds the applied value that the getters
 * read. The setters write only the preset key and raise onSettingsUpdated. ApplySettings copies
 * each preset to its applied key, sets the Unity quality level and sound volume, then raises the
 * event again. Language is the exception, because setting it applies everything at once. On first
 * launch, SetDeafultOptions picks one of three presets from a rough device score.
 */
using System;
using System.Collections.Generic;
using ConcreteSharedLogic.src;
using DarkTonic.MasterAudio;
using Anal;
using UnityEngine;

namespace Core.Settings
{
    public class SettingsController
    {
        private class SettingsPreset
        {
            public int Quality;
            public int Sensetivity;
            public float SoundLevel;
        }

        /// <summary>
        /// Indexed 0 to 2 by SetDeafultOptions; Quality is a Unity quality level index.
        /// </summary>
        private static readonly List<SettingsPreset> _presets = new List<SettingsPreset>()
        {
            new SettingsPreset()
            {
                Quality = 0,
                Sensetivity = 5,
                SoundLevel = 1.0f,
            },
            new SettingsPreset()
            {
                Quality = 2,
                Sensetivity = 5,
                SoundLevel = 1.0f,
            },
            new SettingsPreset()
            {
                Quality = 5,
                Sensetivity = 5,
                SoundLevel = 1.0f,
            },
        };

        /// <summary>
        /// 1920 × 1080; a screen with more pixels than this raises the device score.
        /// </summary>
        private static double _counterOfFullHDPixels = 2073600;
        
        public enum SettingsType
        {
            GlobalSettings,
            Sensetivity,
            SoundLevel,
            LanguageNumber,
            Postprocessing,
            FpsLock
        };

        /// <summary>
        /// Starts as an empty delegate so Invoke works when there are no subscribers.
        /// </summary>
        public static Action onSettingsUpdated = () => { };

        public static void SetDeafultOptions()

        {
            // The flag is set at the end, so the defaults are written only once unless the key is
            // deleted.
            if (PlayerPrefs.GetInt("IsQualityOverrided", 0) == 1)
            {
                return;
            }
            
            var startLevel = 2;
            // The score (0–3) minus one, clamped to 0–2. A score of 3 gives preset 2 (Quality 5);
            // a score of 1 or 0 gives preset 0 (Quality 0).
            startLevel = Mathf.Clamp(CheckAndroidDevicePower() - 1, 0, 2);

            var preset = _presets[startLevel];
            
            SetSettingsByType(SettingsType.GlobalSettings, preset.Quality);
            SetSettingsByType(SettingsType.Sensetivity, preset.Sensetivity);
            SetSettingsByType(SettingsType.SoundLevel, preset.SoundLevel);
            // Language is set last because setting it calls ApplySettings, which then also copies
            // the three presets written above.
            SetSettingsByType(SettingsType.LanguageNumber, (float)GameLocalization.GetDefaultLanguage());
            PlayerPrefs.SetInt("IsQualityOverrided", 1);
        }

        /// <summary>
        /// Adds one point for each check that passes, giving 0 to 3. Example: SDK level 30, shader
        /// level 45 and a 2340×1080 screen (2,527,200 pixels) score 3. A screen of exactly
        /// 1920×1080 adds nothing, because the pixel test is strictly greater.
        /// </summary>
        private static int CheckAndroidDevicePower()
        {
            int powerOfDevice = 0;
            var version = new AndroidJavaClass("android.os.Build$VERSION");
            powerOfDevice = version.GetStatic<int>("SDK_INT") >= 6 ? powerOfDevice + 1 : powerOfDevice;
            powerOfDevice = SystemInfo.graphicsShaderLevel >= 35 ? powerOfDevice  + 1 : powerOfDevice;
            powerOfDevice = Screen.currentResolution.height * Screen.currentResolution.width > _counterOfFullHDPixels ? powerOfDevice + 1 : powerOfDevice;
            return powerOfDevice;
        }

        /// <summary>
        /// Writes only the pending preset. For every type but language, the value reaches the
        /// applied key, and so GetSettingsByType, only when ApplySettings runs.
        /// </summary>
        public static void SetSettingsByType(SettingsType type, float level)
        {
            PlayerPrefs.SetFloat(type + "_preset", level);
            if (type == SettingsType.LanguageNumber)
            {
                ApplySettings();
            }
            onSettingsUpdated.Invoke();
        }
        /// <summary>
        /// Reads applied values, with defaults of 3, 5, 1 and the default language. Postprocessing
        /// and FpsLock are bool-only types here and throw.
        /// </summary>
        public static float GetSettingsByType(SettingsType type)
        {
            switch (type)
            {
                case SettingsType.GlobalSettings:
                    return PlayerPrefs.GetFloat(type.ToString(), 3);
                case SettingsType.Sensetivity:
                    return PlayerPrefs.GetFloat(type.ToString(), 5);
                case SettingsType.SoundLevel:
                    return PlayerPrefs.GetFloat(type.ToString(), 1);
                case SettingsType.LanguageNumber:
                    return PlayerPrefs.GetFloat(type.ToString(), (float)(int)GameLocalization.GetDefaultLanguage());
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
        
        /// <summary>
        /// Stores 0 or 1 in the preset key. The analytics calls read the plain key, so they report
        /// the applied value, not the one just written.
        /// </summary>
        public static void SetSettingsByTypeAsBool(SettingsType type, bool level)
        {
            PlayerPrefs.SetInt(type + "_preset", level ? 1 : 0);
            onSettingsUpdated.Invoke();
            if (type == SettingsType.LanguageNumber)
            {
                AnalManager.OnLanguageChange((int)PlayerPrefs.GetFloat(type.ToString(), (float) (int)GameLocalization.GetDefaultLanguage()));
            }
            
            if (type == SettingsType.GlobalSettings)
            {
                AnalManager.OnGraphChange((int)PlayerPrefs.GetFloat(type.ToString(), 3));
            }
            
            if (type == SettingsType.Sensetivity)
            {
                AnalManager.OnSensChange((int)PlayerPrefs.GetFloat(type.ToString(), 5));
            }
        }
        
        /// <summary>
        /// Any nonzero applied value counts as true; an unset key reads as false.
        /// </summary>
        public static bool GetSettingsByTypeAsBool(SettingsType type)
        {
            switch (type)
            {
                case SettingsType.Postprocessing:
                    return PlayerPrefs.GetInt(type.ToString(),  0) == 0 ? false : true;
                case SettingsType.FpsLock:
                    return PlayerPrefs.GetInt(type.ToString(), 0) == 0 ? false : true;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        public static void ApplySettings()
        {
            UnitySharedLogic.Instance.Save();
            
            // A stored 7 becomes 5; with no preset, the default is 3.
            var graphicsLevel = Mathf.Clamp((int)PlayerPrefs.GetFloat(SettingsType.GlobalSettings + "_preset", 3), 0, 5);
           
            Debug.Log($" level in settings = {graphicsLevel}");
            PlayerPrefs.SetFloat(SettingsType.GlobalSettings.ToString(), graphicsLevel);
            QualitySettings.SetQualityLevel(graphicsLevel);
            
            var firsSlot = PlayerPrefs.GetFloat(SettingsType.Sensetivity + "_preset", 5);
            PlayerPrefs.SetFloat(SettingsType.Sensetivity.ToString(), firsSlot);
            
            // Falls back to 0 here, whereas GetSettingsByType falls back to the default language.
            var secondSlot = PlayerPrefs.GetFloat(SettingsType.LanguageNumber + "_preset", 0);
            PlayerPrefs.SetFloat(SettingsType.LanguageNumber.ToString(), secondSlot);
            
            var postProcessing = PlayerPrefs.GetInt(SettingsType.Postprocessing + "_preset", 0);
            PlayerPrefs.SetInt(SettingsType.Postprocessing.ToString(), postProcessing);
            
            var fpsLock = PlayerPrefs.GetInt(SettingsType.FpsLock + "_preset", 0);
            PlayerPrefs.SetInt(SettingsType.FpsLock.ToString(), fpsLock);
            
            
            
            ApplySoundSettings();
            OnSettingsUpdated();
        }

        public static void ApplySoundSettings()
        {
            // GetFloat with no default argument returns 0 when the preset key is missing.
            PlayerPrefs.SetFloat(SettingsType.SoundLevel.ToString(), PlayerPrefs.GetFloat(SettingsType.SoundLevel + "_preset"));
            UpdateVolumeLevel();
        }
        
        public static void UpdateVolumeLevel()
        {
            var volumeLevel = GetSettingsByType(SettingsType.SoundLevel);
            UpdateVolumeLevel(volumeLevel);
            
        }

        /// <summary>
        /// Effects and playlists are set to the same level.
        /// </summary>
        public static void UpdateVolumeLevel(float level)
        {
            MasterAudio.MasterVolumeLevel = level;
            MasterAudio.PlaylistMasterVolume = level;
        }

        public static void OnSettingsUpdated()
        {
            onSettingsUpdated?.Invoke();
        }
    }
}
