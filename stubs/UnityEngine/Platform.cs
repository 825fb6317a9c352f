// Stand-in for the Unity engine's platform services: Time (simulated), Debug (to stdout),
// Application (Android), PlayerPrefs (a real store kept in a file), Resources (text files from
// the game's Resources folder, blank placeholders for art and sound) and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; internal set; } = 0.02f;
        public static float fixedDeltaTime { get; set; } = Engine.FixedTime;
        /// <summary>
        /// Returns the simulated frame time. In Unity, this counts real seconds since startup and
        /// keeps running while timeScale is 0.
        /// </summary>
        public static float realtimeSinceStartup => time;
        /// <summary>
        /// Also returns the simulated time, as timeSinceLevelLoad does. In Unity, unscaledTime
        /// ignores timeScale and timeSinceLevelLoad restarts at each scene load.
        /// </summary>
        public static float unscaledTime => time;
        public static float timeSinceLevelLoad => time;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            time += dt;
            frameCount++;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));

        /// <summary>Exceptions that scripts threw; the frame loop goes on as the engine does.</summary>
        public static List<Exception> Exceptions = new List<Exception>();

        public static void LogException(Exception exception)
        {
            Exceptions.Add(exception);
            Console.WriteLine("Exception: " + exception);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
        ChineseTraditional, Unknown
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        /// <summary>
        /// A fixed value. Unity reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string version => Settings.Version;
        public static string bundleIdentifier => Settings.BundleIdentifier;
        public static SystemLanguage systemLanguage =>
            Enum.TryParse(Settings.Language, true, out SystemLanguage language) ? language : SystemLanguage.English;
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isMobilePlatform => true;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// The process's current directory. Unity gives a per-application data folder here.
        /// </summary>
        public static string persistentDataPath => Directory.GetCurrentDirectory();

        /// <summary>Reachable unless the host map sends no host to this machine.</summary>
        public static NetworkReachability internetReachability =>
            Settings.Online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

        /// <summary>
        /// Only logs the URL. Unity opens it on the device.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
        }

        /// <summary>
        /// Only logs the name. Unity loads that level additively into the running scene.
        /// </summary>
        public static void LoadLevelAdditive(string name) => Debug.Log("Application.LoadLevelAdditive: " + name);
    }

    /// <summary>The engine's key-value store, saved to the file that Settings.PlayerPrefsFile names.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> sValues;

        static Dictionary<string, object> Values
        {
            get
            {
                if (sValues == null) Load();
                return sValues;
            }
        }

        static void Load()
        {
            sValues = new Dictionary<string, object>();
            string path = Settings.PlayerPrefsFile;
            if (!File.Exists(path)) return;
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
                foreach (JsonProperty property in document.RootElement.EnumerateObject())
                {
                    JsonElement value = property.Value;
                    string kind = value.GetProperty("type").GetString();
                    JsonElement data = value.GetProperty("value");
                    sValues[property.Name] = kind == "int" ? data.GetInt32() : kind == "float" ? (object)data.GetSingle() : data.GetString();
                }
        }

        public static void Save()
        {
            if (sValues == null) return;
            var root = sValues.ToDictionary(p => p.Key, p => new Dictionary<string, object>
            {
                ["type"] = p.Value is int ? "int" : p.Value is float ? "float" : "string",
                ["value"] = p.Value
            });
            File.WriteAllText(Settings.PlayerPrefsFile, JsonSerializer.Serialize(root, new JsonSerializerOptions { WriteIndented = true }));
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();

        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value ?? "";

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
    }

    public class TextAsset : Object
    {
        readonly string mText;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            mText = text;
        }

        public string text => mText;
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(mText);
        public override string ToString() => mText;
    }

    /// <summary>Assets by path: text from the game's Resources folder; art and sound are blank placeholders.</summary>
    public static class Resources
    {
        static Dictionary<(string, Type), Object> sCache = new Dictionary<(string, Type), Object>();

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            if (sCache.TryGetValue((path, systemTypeInstance), out Object cached)) return cached;

            string file = FindFile(path);
            Object asset = null;
            if (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object))
            {
                if (file != null && IsText(file)) asset = new TextAsset(File.ReadAllText(file));
            }
            else if (typeof(Object).IsAssignableFrom(systemTypeInstance) && !systemTypeInstance.IsAbstract
                && systemTypeInstance != typeof(GameObject) && !typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
            }
            if (asset != null)
            {
                asset.name = Path.GetFileName(path);
                sCache[(path, systemTypeInstance)] = asset;
            }
            return asset;
        }

        /// <summary>
        /// Returns at most the single asset that Load finds at this exact path. Unity's LoadAll
        /// returns every matching asset in the folder at the path.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            T one = Load<T>(path);
            return one == null ? new T[0] : new[] { one };
        }

        /// <summary>
        /// The body is empty, so every asset stays in sCache for the rest of the run. In Unity,
        /// this call frees assets that nothing references.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }

        static bool IsText(string file) =>
            new[] { ".txt", ".xml", ".json", ".csv", ".bytes", ".html", ".htm", ".yaml" }.Contains(Path.GetExtension(file).ToLowerInvariant());

        static string FindFile(string path)
        {
            string folder = Settings.ResourcesFolder;
            string full = Path.Combine(folder, path);
            string directory = Path.GetDirectoryName(full);
            if (!Directory.Exists(directory)) return null;
            if (File.Exists(full) && Path.HasExtension(path) && IsText(full)) return full;
            string name = Path.GetFileName(full);
            return Directory.GetFiles(directory).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
        }
    }

    #region Inspector attributes

    [AttributeUsage(AttributeTargets.All)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public readonly float height;
        public SpaceAttribute() { height = 8f; }
        public SpaceAttribute(float height) { this.height = height; }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    #endregion
}
