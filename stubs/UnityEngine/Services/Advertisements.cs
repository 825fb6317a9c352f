// Stand-in for the Unity Ads package (UnityEngine.Advertisements): an ad is ready once initialised,
// and a shown ad finishes; with Settings.Ads off (GAME_NO_ADS=1) none is ready and Show fails.
// The result comes from the frame loop, after Show returns, as the ad's closing did; no game time
// passes while the ad covers the game.
using System;
using UnityEngine.StandIn;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isSupported => true;
        public static bool isInitialized { get; private set; }

        public static void Initialize(string appId, bool testMode = false)
        {
            isInitialized = true;
            Debug.Log("Advertisement.Initialize: " + appId + (testMode ? " (test mode)" : ""));
        }

        /// <summary>The default zone when zoneId is null.</summary>
        public static bool IsReady(string zoneId = null) => isInitialized && Settings.Ads;

        public static void Show(string zoneId = null, ShowOptions options = null)
        {
            ShowResult result = IsReady(zoneId) ? ShowResult.Finished : ShowResult.Failed;
            Debug.Log("Advertisement.Show: " + (zoneId ?? "default zone") + ": " + result);
            Action<ShowResult> callback = options?.resultCallback;
            if (callback != null) Engine.Schedule(0f, () => callback(result));
        }
    }
}
