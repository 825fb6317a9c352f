// Stand-in for Unity Analytics (UnityEngine.Analytics): each event is logged and answered Ok.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        /// <summary>
        /// Always answers Ok and sends nothing, while Unity Analytics can answer with an error
        /// result.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            Debug.Log("Analytics.CustomEvent: " + customEventName + Services.Describe(eventData));
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult Transaction(string productId, decimal amount, string currency)
        {
            Debug.Log("Analytics.Transaction: " + productId + " " + amount + " " + currency);
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult SetUserId(string userId)
        {
            Debug.Log("Analytics.SetUserId: " + userId);
            return AnalyticsResult.Ok;
        }
    }
}
