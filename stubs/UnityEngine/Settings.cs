// The stand-ins' settings (one partial class; each stand-in adds its own beside its code): read from environment variables at start, and settable by the player
// and the tests. They take the place of the device and of the outside world.
using System;
using System.IO;

namespace UnityEngine.StandIn
{
    public static partial class Settings
    {
        static string Env(string name, string fallback) =>
            string.IsNullOrEmpty(Environment.GetEnvironmentVariable(name)) ? fallback : Environment.GetEnvironmentVariable(name);

        /// <summary>GAME_PREFS: the file that keeps PlayerPrefs between runs.</summary>
        public static string PlayerPrefsFile = Env("GAME_PREFS", Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.json"));

        /// <summary>GAME_RESOURCES: the folder that stands for the engine's Resources.</summary>
        public static string ResourcesFolder = Env("GAME_RESOURCES", Path.Combine(AppContext.BaseDirectory, "Resources"));

        /// <summary>GAME_LANGUAGE: the device's language (a SystemLanguage name).</summary>
        public static string Language = Env("GAME_LANGUAGE", "English");

        /// <summary>GAME_VERSION and GAME_BUNDLE: the installed app.</summary>
        public static string Version = Env("GAME_VERSION", "1.0");
        public static string BundleIdentifier = Env("GAME_BUNDLE", "com.example.game");

        /// <summary>GAME_OFFLINE=1: the device has no network.</summary>
        public static bool Online = Env("GAME_OFFLINE", "0") != "1";
    }
}
