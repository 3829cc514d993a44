// Stand-in for the AppsFlyer SDK (AppsFlyer): its keys and every tracked event are kept and printed.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AnalyticsClient
{
    public static class AppsFlyer
    {
        static readonly List<KeyValuePair<string, Dictionary<string, string>>> _events = new List<KeyValuePair<string, Dictionary<string, string>>>();

        public static string AppsFlyerKey { get; private set; }
        public static string AppID { get; private set; }
        public static bool IsInitialized { get; private set; }

        /// <summary>Every event tracked, in order, with a copy of its values.</summary>
        public static IReadOnlyList<KeyValuePair<string, Dictionary<string, string>>> TrackedEvents { get { return _events; } }

        public static void setAppsFlyerKey(string key) { AppsFlyerKey = key; }

        public static void setAppID(string appID) { AppID = appID; }

        /// <summary>
        /// Both arguments go unused here, whereas the AppsFlyer SDK starts with the dev key and
        /// sends its callbacks to the named object.
        /// </summary>
        public static void init(string devKey, string callbackObjectName)
        {
            IsInitialized = true;
            Debug.Log("AppsFlyer: initialized (app " + AppID + ")");
        }

        public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
        {
            var values = eventValues == null ? new Dictionary<string, string>() : new Dictionary<string, string>(eventValues);
            _events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, values));
            Debug.Log("AppsFlyer event: " + eventName + " {" + string.Join(", ", values.Select(p => p.Key + "=" + p.Value)) + "}");
        }
    }
}
