/*
 * Sends each event to Unity Analytics as a custom event, passing the name and the data dictionary
 * through unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AnalyticsClient
{
    public class UnityAnalyticsClient : AnalyticsClientBase
    {
        #region Constructor
        public UnityAnalyticsClient()
        {
        }

        #endregion

        public override void RecordAnalyticsEvent(string eventName, Dictionary<string, object> data)
        {
            UnityEngine.Analytics.Analytics.CustomEvent(eventName, data);
        }
    }
}
