/*
 * Holds default player settings as an asset: language, subtitle, haptic, shadow, filter, gore and
 * cloud-sync switches, volumes starting at 1, and a frame-rate limit kept as the string "30".
 */
using UnityEngine;

namespace Config
{
    [CreateAssetMenu(fileName = "New Settings", menuName = "Game Config/Settings Config", order = 2)]
    public class SettingsConfig : ScriptableObject
    {
        public string Language;
        public bool SubtitlesOn;
        public bool HapticsOn;
        public bool ShadowsOn;
        public bool ColorFiltersOn;
        public bool GoreOn;
        public bool CloudSync;
        public float MusicVolume = 1;
        public float SFXVolume = 1;
        public string FPSLimit = "30";
    }
}
