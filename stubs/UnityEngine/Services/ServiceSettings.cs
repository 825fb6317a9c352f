// The outside services' settings (sign-in, ads) and a log helper they share.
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
        /// <summary>An event's parameters as text for the log: " {key=value, ...}".</summary>
        internal static string Describe(IDictionary<string, object> parameters) =>
            parameters == null || parameters.Count == 0 ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
    }
}
