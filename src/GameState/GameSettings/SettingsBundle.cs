/*
 * Keeps the game's user settings as Setting objects, built either from a saved settings file or
 * from the config passed to the constructor. The constructor tries SettingsPersister.Load first;
 * if that throws or returns null, it picks a language and falls back to the defaults. Init builds
 * every Setting with its range and change callback, then applies the frame-rate limit and shadow
 * quality at once. Each change callback writes the new value back into its Setting and, for some
 * settings, pushes it to audio, localization, quality or cloud sync. Save copies the current
 * values into a new SettingsConfig and persists it, and Load rebuilds everything from the file.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameState;
using Config;
using GameState.Persistence.Settings;
namespace GameState.GameSettings
{
    [Serializable]
    public class SettingsBundle
    {
        /// <summary>
        /// The config given to the constructor. On the default path the constructor overwrites its
        /// Language, so the caller's object changes too. Init later reads its FPSLimit as a
        /// fallback.
        /// </summary>
        private SettingsConfig _defaultSettings;
        public SettingsBundle(SettingsConfig config)
        {
            // Rejected before anything else runs, because both the default path and the FPS
            // fallback in Init read this config.
            if (config == null)
            {
                throw new Exception("SettingsConfig is null");
            }
            this._defaultSettings = config;
            // Created here so that the Load call below, and any later Save or Load, has a
            // persister to use.
            settingsPersister = new SettingsPersister();

            SettingsConfig persistSettings = null;
            // A load that throws is logged and then treated like a missing file, so an unreadable
            // file falls back to the defaults instead of failing construction.
            try
            {
                persistSettings = settingsPersister.Load();
            }
            catch (Exception e)
            {
                Debug.Log("failed to load settings file");
                Debug.Log(e.Message);
            }

            if(persistSettings == null)
            {
                var defaultLanguage = new DefaultLanguage();

                // Only the default path picks a language; a language from a saved file is used as
                // stored.
                this._defaultSettings.Language = defaultLanguage.PickLanguage();
                // Defaults are not written to disk here; nothing is persisted until Save or Apply
                // runs.
                Init(this._defaultSettings);
                
            }
            else
            {
                FromPersistSettings(persistSettings);
            }
        }

        public Setting<float> MusicVolume { get; protected set; }
        public Setting<float> SFXVolume { get; protected set; }
        public Setting<string> Language { get; protected set; }
        public Setting<bool> SubtitlesOn { get; protected set; }
        public Setting<bool> HapticsOn { get; protected set; }
        public Setting<bool> ShadowsOn { get; protected set; }
        public Setting<bool> ColorFiltersOn { get; protected set; }
        public NamedBooleanSetting GoreOn { get; protected set; }
        public Setting<string> FPSLimit { get; protected set; }
        public Setting<bool> CloudSyncOn { get; protected set; }

        /// <summary>
        /// Emblood, Bone and Chunk all return the same gore value: 0.5 when gore is on and -0.5
        /// when it is off.
        /// </summary>
        public float Emblood { get { return this.GoreValue; } }
        public float Bone { get { return this.GoreValue; } }
        public float Chunk { get { return this.GoreValue; } }

        private float GoreValue => this.GoreOn.Value ? 0.5f : -0.5f;

        /// <summary>
        /// Sets the locale from the current Language value, passing the notification flag through,
        /// and then persists all settings.
        /// </summary>
        public void Apply(bool rescheduleNotifications = true)
        {
            LocalizationManager.Instance.SetLocale(Language.Value, rescheduleNotifications); //this call also changes notification language
            
            Save();
        }
        
        public void Save()
        {
            using(new ProfileScope())
            {
                // A new instance on every call, so the snapshot never writes into the
                // constructor's default config.
                var currentSettings = ScriptableObject.CreateInstance<SettingsConfig>();
                currentSettings.MusicVolume = MusicVolume.Value;
                currentSettings.SFXVolume = SFXVolume.Value;
                currentSettings.Language = this.Language.Value;
                currentSettings.SubtitlesOn = this.SubtitlesOn.Value;
                currentSettings.HapticsOn = this.HapticsOn.Value;
                currentSettings.ShadowsOn = this.ShadowsOn.Value;
                currentSettings.ColorFiltersOn = this.ColorFiltersOn.Value;
                currentSettings.GoreOn = this.GoreOn.Value;
                currentSettings.FPSLimit = this.FPSLimit.Value;
                // The CloudSyncOn setting is stored under the config's CloudSync field.
                currentSettings.CloudSync = this.CloudSyncOn.Value;

                settingsPersister.Save(currentSettings);
            }
        }

        /// <summary>
        /// Returns false and leaves the current settings untouched when the file is missing or
        /// cannot be read. Returns true after replacing every Setting object, so any reference
        /// still held to an old Setting stops reflecting the live value.
        /// </summary>
        public bool Load()
        {
            using(new ProfileScope())
            {
                SettingsConfig persistSettings = null;
                try
                {
                    persistSettings = settingsPersister.Load();
                }
                catch (Exception e)
                {
                    Debug.Log("failed to load settings file");
                    Debug.Log(e.Message);
                }
                
                if(persistSettings == null)
                {
                    return false;
                }
                else
                {
                    FromPersistSettings(persistSettings);
                    return true;
                }
            }
        }

        private void FromPersistSettings(SettingsConfig settingsConfig)
        {
            Init(settingsConfig);
        }

        /// <summary>
        /// Replaces all ten settings with new objects whose callbacks are bound to this instance,
        /// then applies the side effects that must hold from the start.
        /// </summary>
        private void Init(SettingsConfig settingsConfig) //used for loading defaults and loading from file
        {

            // A 0–100 slider. OnChange divides by Range[1] to get the 0–1 level that the audio
            // manager receives.
            MusicVolume = new Setting<float>()
            {
                Title_BabelID = "setting_music_volume",
                Type = SettingType.Slider,
                Range = new List<float>() { 0, 100 },
                Value = settingsConfig.MusicVolume,
                OnChange = OnChange_MusicVolume,
                OnPointerUp = OnPointerUp_MusicVolume
            };

            SFXVolume = new Setting<float>()
            {
                Title_BabelID = "setting_sfx_volume",
                Type = SettingType.Slider,
                Range = new List<float>() { 0, 100},
                Value = settingsConfig.SFXVolume,
                OnChange = OnChange_SFXVolume,
                OnPointerUp = OnPointerUp_SFXVolume
            };

            Language = new Setting<string>()
            {
                Title_BabelID = "setting_language",
                Type = SettingType.ComboBox,
                Range = new List<string>(Enum.GetNames(typeof(Languages))),
                Value = settingsConfig.Language,
                OnChange = OnChange_Language
            };

            SubtitlesOn = new Setting<bool>()
            {
                Title_BabelID = "setting_subtitles",
                Type = SettingType.Toggle,
                Range = new List<bool> {false, true},
                Value = settingsConfig.SubtitlesOn,
                OnChange = OnChange_SubtitlesOn
            };

            // IsHapticsSettingSupported always returns false, so haptics is forced off and hidden
            // from the menu whatever the config holds.
            bool isHapticsSettingSupported = IsHapticsSettingSupported();
            HapticsOn = new Setting<bool>()
            {
                Title_BabelID = "setting_haptics",
                Type = SettingType.Toggle,
                Range = new List<bool> {false, true},
                Value = isHapticsSettingSupported? settingsConfig.HapticsOn: false,
                OnChange = OnChange_HapticsOn,
                HideInSettingsMenu = !isHapticsSettingSupported
            };

            ShadowsOn = new Setting<bool>()
            {
                Title_BabelID = "setting_shadows",
                Type = SettingType.Toggle,
                Range = new List<bool> {false, true},
                Value = settingsConfig.ShadowsOn,
                OnChange = OnChange_ShadowsOn
            };

            ColorFiltersOn = new Setting<bool>()
            {
                Title_BabelID = "setting_colorfilters",
                Type = SettingType.Toggle,
                Range = new List<bool> { false, true },
                Value = settingsConfig.ColorFiltersOn,
                OnChange = OnChange_ColorFiltersOn
            };

            GoreOn = new NamedBooleanSetting()
            {
                Title_BabelID = "setting_gore",
                Type = SettingType.GoreToggle,
                Range = new List<bool> { false, true },
                Value = settingsConfig.GoreOn,
                OnChange = OnChange_GoreOn,
                TrueString ="settings_gore_on",
                FalseString="settings_gore_off"
            };

            FPSLimit = new Setting<string>()
            {
                Title_BabelID = "setting_fpslimit",
                Type = SettingType.ComboBox,
                Range = new List<string>(new string[] { "30", "60", "666" }),
                Value = settingsConfig.FPSLimit,
                OnChange = OnChange_FPSLimit
            };

            CloudSyncOn = new Setting<bool>()
            {
                Title_BabelID = "setting_cloudsync",
                Type = SettingType.Toggle,
                Range = new List<bool> { false, true },
                Value = settingsConfig.CloudSync,
                OnChange = OnChange_CloudSyncOn
            };

            // fall back to the default limit when none is stored
            if (String.IsNullOrEmpty(this.FPSLimit.Value))
            {
                // The fallback always comes from the constructor's config, including when the
                // other values were loaded from a file.
                this.FPSLimit.Value = this._defaultSettings.FPSLimit;
            }
            // Calling the callback directly applies the limit during Init. For example, "60" sets
            // targetFrameRate to 60.
            this.OnChange_FPSLimit(this.FPSLimit.Value); // update the framerate

            // Updates the quality setting on load
            OnChange_ShadowsOn(ShadowsOn.Value);
        }
        #region Settings Setters
        private void OnChange_MusicVolume(float value)
        {
            MusicVolume.Value = value;
            
            // For example, a slider value of 75 gives 75 / 100 = 0.75.
            float volume = MusicVolume.Value/MusicVolume.Range[1];
            AudioManagerBehaviour.Instance.SetMusicVolume(volume);            
        }
        private void OnPointerUp_MusicVolume(float value)
        {
        }
        private void OnChange_SFXVolume(float value)
        {
            SFXVolume.Value = value;
            // Same scaling as music: the value is divided by the upper bound of the range.
            float volume = SFXVolume.Value/SFXVolume.Range[1];
            AudioManagerBehaviour.Instance.SetSfxVolume(volume);
            
        }
        /// <summary>
        /// Plays a sample when the slider is released, so the new SFX level can be heard once
        /// instead of on every change.
        /// </summary>
        private void OnPointerUp_SFXVolume(float value)
        {
            //play sample sfx
            AudioManagerBehaviour.Instance.PlaySound("VolumeCheck");
        }
        #endregion
        private void OnChange_Language(string value)
        {
            Language.Value = value;
            // The locale changes immediately. Apply sets it again later, with the notification
            // flag.
            LocalizationManager.Instance.SetLocale(Language.Value);
            
        }
        private void OnChange_SubtitlesOn(bool value)
        {
            SubtitlesOn.Value = value;
        }
        private void OnChange_GoreOn(bool value)
        {
            GoreOn.Value = value;
        }

        private void OnChange_HapticsOn(bool value)
        {
            HapticsOn.Value = value;
        }

        private void OnChange_ShadowsOn(bool value)
        {
            ShadowsOn.Value = value;
            // Changes Unity's global quality setting: on uses hard shadows only, off disables
            // shadows.
            UnityEngine.QualitySettings.shadows = value ? ShadowQuality.HardOnly : ShadowQuality.Disable;
        }

        private void OnChange_ColorFiltersOn(bool value)
        {
            ColorFiltersOn.Value = value;
        }

        private void OnChange_FPSLimit(string value)
        {
            FPSLimit.Value = value;

            int targetValue = -1;
            // On a value that is not numeric, the error is logged and the previous frame-rate
            // target stays. The string is still stored in FPSLimit.
            if (Int32.TryParse(value, out targetValue))
            {
                Application.targetFrameRate = targetValue;
            }
            else
            {
                Debug.LogError("Could not parse fps limit string: " + value);
            }

        }
        private void OnChange_CloudSyncOn(bool value)
        {
            CloudSyncOn.Value = value;
            // Only switching sync on calls into the game state; switching it off just stores
            // false.
            if (value)
            {
                GameStateBehaviour.Instance.EnableCloudSync();
            }
        }
        private bool IsHapticsSettingSupported()
        {
            return false;
        }

        /// <summary>
        /// Assigned in the constructor and shared by the constructor, Save and Load.
        /// </summary>
        private SettingsPersister settingsPersister;
    }
}
