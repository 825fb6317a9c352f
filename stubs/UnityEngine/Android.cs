// Stand-in for the Unity engine's bridge to Android's Java classes (the game's native plugins):
// every call is logged and answers with a default: "" for a string, a new (logged) object for an
// object, the type's default otherwise.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string mClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            mClassName = className;
            Log("new", args);
        }

        public void Call(string methodName, params object[] args) => Log(methodName, args);

        public T Call<T>(string methodName, params object[] args) => Answer<T>(methodName, args);

        public void CallStatic(string methodName, params object[] args) => Log(methodName, args);

        public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(methodName, args);

        public T GetStatic<T>(string fieldName) => Answer<T>(fieldName, null);

        public void Dispose()
        {
        }

        void Log(string member, object[] args) =>
            Debug.Log("AndroidJavaObject " + mClassName + "." + member + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a ?? "null")) + ")");

        T Answer<T>(string member, object[] args)
        {
            Log(member, args);
            if (typeof(T) == typeof(string)) return (T)(object)"";
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject(typeof(T) == typeof(AndroidJavaClass) ? member : mClassName + "." + member);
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
