/*
 * Base type for analytics backends that record a named event with key-value data.
 */
using System.Collections.Generic;

namespace AnalyticsClient
{
    public abstract class AnalyticsClientBase
    {
        public abstract void RecordAnalyticsEvent(string eventName, Dictionary<string, object> data);
    }
}
