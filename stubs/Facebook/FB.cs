// Stand-in for the Facebook Unity SDK (Facebook.Unity): Init succeeds and calls back from the frame
// loop, as the SDK's answer came; activation and app events are logged. Like the SDK, the calls
// other than Init throw before Init has completed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public interface IAppLinkResult
    {
        IDictionary<string, object> ResultDictionary { get; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete = null)
        {
            if (IsInitialized)
            {
                Debug.LogWarning("FB.Init: already initialised");
                return;
            }
            Debug.Log("FB.Init");
            Engine.Schedule(0f, () =>
            {
                IsInitialized = true;
                onInitComplete?.Invoke();
            });
        }

        public static void ActivateApp()
        {
            CheckInitialized();
            Debug.Log("FB.ActivateApp");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            CheckInitialized();
            Debug.Log("FB.LogAppEvent: " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : "") + Services.Describe(parameters));
        }

        static void CheckInitialized()
        {
            if (!IsInitialized) throw new NullReferenceException("Facebook object is not yet loaded. Did you call FB.Init()?");
        }
    }
}
