// Stand-in for the Unity engine's bridge to Android's Java classes (the game's native plugins):
// every call is logged and answers what the host registered for that class and method
// (StandIn.AndroidPlugins), else a default: "" for a string, a new (logged) object for an object,
// the type's default otherwise.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string mClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            mClassName = className;
            Log("new", "", args);
        }

        public void Call(string methodName, params object[] args) => Log("Call", methodName, args);

        public T Call<T>(string methodName, params object[] args) => Answer<T>("Call", methodName, args);

        public void CallStatic(string methodName, params object[] args) => Log("CallStatic", methodName, args);

        public T CallStatic<T>(string methodName, params object[] args) => Answer<T>("CallStatic", methodName, args);

        public T GetStatic<T>(string fieldName) => Answer<T>("GetStatic", fieldName, null);

        public void Dispose()
        {
        }

        void Log(string kind, string member, object[] args) =>
            Debug.Log("AndroidJavaObject(" + mClassName + ")." + kind + (member == "" ? "" : " " + member)
                + (args == null ? "" : "(" + string.Join(", ", args.Select(a => a ?? "null")) + ")"));

        T Answer<T>(string kind, string member, object[] args)
        {
            Log(kind, member, args);
            Func<object> answer = AndroidPlugins.Find(mClassName + "." + member);
            if (answer != null) return (T)answer();
            if (typeof(T) == typeof(string)) return (T)(object)"";
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(mClassName + "." + member);
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

namespace UnityEngine.StandIn
{
    /// <summary>The host's part: what a plugin's method answers, registered by the player.</summary>
    public static class AndroidPlugins
    {
        internal static readonly Dictionary<string, Func<object>> sAnswers = new Dictionary<string, Func<object>>();

        /// <summary>The answer of a plugin's method; the class is named by its simple name.</summary>
        public static void Answer(string className, string method, Func<object> answer) => sAnswers[className + "." + method] = answer;

        internal static Func<object> Find(string member)
        {
            foreach (KeyValuePair<string, Func<object>> pair in sAnswers)
                if (member == pair.Key || member.EndsWith("." + pair.Key)) return pair.Value;
            return null;
        }
    }

    public static partial class Settings
    {
        /// <summary>GAME_DEEP_LINK: the link that opened the app, as Android hands it over. Default: none ("").</summary>
        public static string DeepLink = Env("GAME_DEEP_LINK", "");
    }
}
