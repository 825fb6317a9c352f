// Stand-in for the Google Analytics plugin (GoogleAnalyticsV3): the instance exists from the
// start, without the scene object that the plugin needed; sessions and events are logged.
using UnityEngine;

public class GoogleAnalyticsV3
{
    public static GoogleAnalyticsV3 instance = new GoogleAnalyticsV3();

    public void StartSession() => Debug.Log("GoogleAnalyticsV3.StartSession");

    public void StopSession() => Debug.Log("GoogleAnalyticsV3.StopSession");

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) =>
        Debug.Log("GoogleAnalyticsV3.LogEvent: " + eventCategory + " " + eventAction + " " + eventLabel + " " + value);
}
