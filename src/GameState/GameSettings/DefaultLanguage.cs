/*
 * Maps the device's system language to a lowercase language name, using "english" for any language
 * not listed.
 */
using System;
using UnityEngine;

namespace GameState.GameSettings
{
    public class DefaultLanguage {
        public DefaultLanguage() {}

        /// <summary>
        /// Reads Application.systemLanguage at call time, so each call reflects the current device
        /// setting.
        /// </summary>
        public String PickLanguage() {
            SystemLanguage lang = Application.systemLanguage;

            switch (lang) {
                case SystemLanguage.English:     return "english";
                case SystemLanguage.German:      return "german";
                case SystemLanguage.French:      return "french";
                case SystemLanguage.Russian:     return "russian";
                case SystemLanguage.Spanish:     return "spanish";
                // Only ChineseSimplified maps to "chinese"; other Chinese variants fall to the
                // default.
                case SystemLanguage.ChineseSimplified:
                    return "chinese";

                case SystemLanguage.Korean:      return "korean";
                case SystemLanguage.Japanese:    return "japanese";
                case SystemLanguage.Swedish:     return "swedish";
                case SystemLanguage.Italian:     return "italian";
                // English is also the default for every language not listed, including Unknown.
                default:                         return "english";
            }
        }
    }
}
