using System.IO;
using Config;
using UnityEngine;

namespace GameState.Persistence.Settings
{
    /// <summary>
    /// Keeps the player's settings as JSON in a file in Application.persistentDataPath. Load gives
    /// null while nothing has been saved.
    /// </summary>
    public class SettingsPersister
    {
        private const string SettingsFileName = "f13_settings.sav";

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, SettingsFileName); }
        }

        public SettingsConfig Load()
        {
            if (File.Exists(FilePath) == false)
            {
                return null;
            }

            var settings = ScriptableObject.CreateInstance<SettingsConfig>();
            JsonUtility.FromJsonOverwrite(File.ReadAllText(FilePath), settings);
            return settings;
        }

        public void Save(SettingsConfig currentSettings)
        {
            File.WriteAllText(FilePath, JsonUtility.ToJson(currentSettings));
        }
    }
}
