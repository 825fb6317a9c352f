// The outside services' settings (sign-in, ads) and their host API: only the player and the tests
// call the Services class; the game's code sees the services' own API alone.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.StandIn
{
    public static partial class Settings
    {
        /// <summary>GAME_PLAYER: the player whom sign-in (Social, Google Play Games) signs in; the
        /// name is also the player's id. Empty (the default): nobody, sign-in fails.</summary>
        public static string Player = Env("GAME_PLAYER", "");

        /// <summary>GAME_NO_ADS=1: no ad network (Unity Ads, NativeX) has an ad to show. Default: ads are ready.</summary>
        public static bool Ads = Env("GAME_NO_ADS", "0") != "1";
    }

    public static class Services
    {
        /// <summary>A restart of the app in the same process: the services forget the app's state
        /// (initialised SDKs, sign-in, the active social platform, pending test approvals) and drop
        /// the handlers of their static events. The cloud store (App42) is emptied only when asked;
        /// the billing store keeps owned purchases, as a store does.</summary>
        public static void Reset(bool cloud = false)
        {
            Social.Reset();
            GooglePlayGames.PlayGamesPlatform.Reset();
            Advertisements.Advertisement.Reset();
            Facebook.Unity.FB.Reset();
            NativeXCore.Reset();
            NativeXHandler.Reset();
            OpenIABEventManager.Reset();
            OnePF.OpenIAB.Reset();
            if (cloud) com.shephertz.app42.paas.sdk.csharp.Cloud.Reset();
        }

        /// <summary>An event's parameters as text for the log: " {key=value, ...}".</summary>
        internal static string Describe(IDictionary<string, object> parameters) =>
            parameters == null || parameters.Count == 0 ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
    }
}
