// Stand-in for Unity Analytics (UnityEngine.Analytics) and Unity Remote Settings
// (UnityEngine.RemoteSettings): events are kept and printed; with no server, remote settings hold no
// keys and every getter returns the caller's default.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        NotInitialized,
        AnalyticsDisabled,
        TooManyItems,
        SizeLimitReached,
        TooManyRequests,
        InvalidData,
        UnsupportedPlatform
    }

    public static class Analytics
    {
        static readonly List<KeyValuePair<string, Dictionary<string, object>>> _events = new List<KeyValuePair<string, Dictionary<string, object>>>();

        /// <summary>Every custom event sent, in order, with a copy of its data.</summary>
        public static IReadOnlyList<KeyValuePair<string, Dictionary<string, object>>> SentEvents { get { return _events; } }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
            var data = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            _events.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, data));
            Debug.Log("Analytics event: " + customEventName + " {" + string.Join(", ", data.Select(p => p.Key + "=" + p.Value)) + "}");
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine
{
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        /// <summary>Raised when new values arrive from the server; with no server it is never raised.</summary>
        public static event UpdatedEventHandler Updated;

        public static bool HasKey(string key) { return false; }

        public static string GetString(string key, string defaultValue) { return Default(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue) { return Default(key, defaultValue); }
        public static int GetInt(string key, int defaultValue) { return Default(key, defaultValue); }
        public static bool GetBool(string key, bool defaultValue) { return Default(key, defaultValue); }

        static T Default<T>(string key, T defaultValue)
        {
            Debug.Log("RemoteSettings: '" + key + "' not set, default " + defaultValue);
            return defaultValue;
        }
    }
}
