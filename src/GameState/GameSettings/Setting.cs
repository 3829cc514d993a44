/*
 * Shared metadata in a non-generic base plus a typed value, range and callbacks, so mixed settings
 * fit one list.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;

namespace GameState.GameSettings
{
    /// <summary>
    /// Non-generic so List&lt;SettingBase&gt; can hold settings of any value type.
    /// </summary>
    public abstract class SettingBase {
        public String   Title_BabelID;
        public SettingType Type;
        public bool     HideInSettingsMenu;
    }

    /// <summary>
    /// Range lists the allowed values; the creator supplies OnChange and OnPointerUp, and
    /// DebugSettingsBundle sets only OnChange.
    /// </summary>
    public class Setting<T> : SettingBase {
        public List<T> Range;
        public T       Value;

        public Action<T> OnChange;
        public Action<T> OnPointerUp;
    }
}
