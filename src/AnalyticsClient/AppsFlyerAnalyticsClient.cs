/*
 * Sends events to AppsFlyer as rich events after converting every value to a string. Event names
 * longer than 45 characters log an error but are still sent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AnalyticsClient
{
    public class AppsFlyerAnalyticsClient : AnalyticsClientBase
    {
        #region Constructor

        public AppsFlyerAnalyticsClient()
        {
        }
        #endregion

        public override void RecordAnalyticsEvent(string eventName, Dictionary<string, object> data)
        {
            if (eventName.Length > 45)
            {
                Debug.LogError("Warning - Analytics event with name exceeding 45 characters. Event will not show up in AppsFlyer events database");
            }
            // AppsFlyer.trackRichEvent takes string values, so a separate string dictionary is
            // built instead of passing the data on directly.
            var eventValues = new Dictionary<string, string>();
            foreach (KeyValuePair<string, object> kvp in data)
            {
                // Every value is converted with ToString; a null value is sent empty.
                eventValues.Add(kvp.Key, kvp.Value != null ? kvp.Value.ToString() : "");
            }
            AppsFlyer.trackRichEvent(eventName, eventValues);
        }
    }
}
