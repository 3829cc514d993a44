/*
 * Boolean setting with a display string for each state.
 */
using System;

namespace GameState.GameSettings
{
    /// <summary>
    /// TrueString and FalseString label the two values.
    /// </summary>
    public class NamedBooleanSetting: Setting<Boolean>
    {
        public String TrueString;
        public String FalseString;
    }
}
