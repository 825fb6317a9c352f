// Stand-in for the App42 cloud SDK (com.shephertz.app42.paas.sdk.csharp and .user, plus the
// App42.Integration namespaces that the game only imports): the cloud's users (here) and JSON
// documents (Storage.cs) are kept in the file that Settings.CloudFile names (GAME_CLOUD), read at
// the first call and written after each change. Every call answers its App42CallBack from the
// frame loop: OnSuccess with the response, or OnException with an App42Exception when the user or
// document is missing or already exists, the JSON is not an object, or the device is offline
// (Settings.Online). App42Log.SetDebug(true) logs each call and its outcome.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using com.shephertz.app42.paas.sdk.csharp.storage;
using com.shephertz.app42.paas.sdk.csharp.user;
using UnityEngine;
using UnityEngine.StandIn;

namespace com.shephertz.app42.paas.sdk.csharp
{
    public interface App42CallBack
    {
        void OnSuccess(object response);
        void OnException(Exception e);
    }

    public class App42Exception : Exception
    {
        public App42Exception(string message) : base(message)
        {
        }
    }

    public static class App42API
    {
        public static void Initialize(string apiKey, string secretKey) => Debug.Log("App42API.Initialize");

        public static UserService BuildUserService() => new UserService();

        public static StorageService BuildStorageService() => new StorageService();
    }

    public static class App42Log
    {
        internal static bool sDebug;

        public static void SetDebug(bool debug) => sDebug = debug;
    }

    public class ServiceAPI
    {
    }

    /// <summary>The cloud: users by name, JSON documents by database and collection, kept in a file.</summary>
    internal static class Cloud
    {
        static Dictionary<string, User> sUsers;
        static Dictionary<(string, string), List<string>> sDocuments;

        internal static Dictionary<string, User> Users
        {
            get
            {
                Load();
                return sUsers;
            }
        }

        internal static List<string> Documents(string db, string collection)
        {
            Load();
            if (!sDocuments.TryGetValue((db, collection), out List<string> documents))
                sDocuments[(db, collection)] = documents = new List<string>();
            return documents;
        }

        static void Load()
        {
            if (sUsers != null) return;
            sUsers = new Dictionary<string, User>();
            sDocuments = new Dictionary<(string, string), List<string>>();
            if (!File.Exists(Settings.CloudFile)) return;
            using (JsonDocument file = JsonDocument.Parse(File.ReadAllText(Settings.CloudFile)))
            {
                foreach (JsonElement user in file.RootElement.GetProperty("users").EnumerateArray())
                {
                    string name = user.GetProperty("name").GetString();
                    sUsers[name] = new User(name, user.GetProperty("password").GetString(), user.GetProperty("email").GetString());
                }
                foreach (JsonElement collection in file.RootElement.GetProperty("documents").EnumerateArray())
                    sDocuments[(collection.GetProperty("db").GetString(), collection.GetProperty("collection").GetString())] =
                        collection.GetProperty("json").EnumerateArray().Select(json => json.GetString()).ToList();
            }
        }

        /// <summary>Writes the cloud to its file; each call that changes it calls this.</summary>
        internal static void Save()
        {
            var file = new
            {
                users = sUsers.Values.Select(user => new { name = user.mName, password = user.mPassword, email = user.mEmail }),
                documents = sDocuments.Select(pair => new { db = pair.Key.Item1, collection = pair.Key.Item2, json = pair.Value })
            };
            File.WriteAllText(Settings.CloudFile, JsonSerializer.Serialize(file, new JsonSerializerOptions { WriteIndented = true }));
        }

        /// <summary>Does the work now (it throws an App42Exception to fail) and answers from the frame loop.</summary>
        internal static void Call(string what, App42CallBack callBack, Func<object> work)
        {
            object response;
            try
            {
                if (!Settings.Online) throw new App42Exception("no network connection");
                response = work();
            }
            catch (App42Exception e)
            {
                response = e;
            }
            if (App42Log.sDebug) Debug.Log("App42 " + what + ": " + (response is Exception failure ? "failed: " + failure.Message : "ok"));
            if (callBack == null) return;
            Engine.Schedule(0f, () =>
            {
                if (response is Exception e) callBack.OnException(e);
                else callBack.OnSuccess(response);
            });
        }
    }
}

namespace com.shephertz.app42.paas.sdk.csharp.user
{
    public class User
    {
        internal readonly string mName, mPassword, mEmail;

        internal User(string name, string password, string email)
        {
            mName = name;
            mPassword = password;
            mEmail = email;
        }
    }

    public class UserService
    {
        public void CreateUser(string uName, string pwd, string emailAddress, App42CallBack callBack) =>
            Cloud.Call("CreateUser " + uName, callBack, () =>
            {
                if (string.IsNullOrEmpty(uName) || string.IsNullOrEmpty(pwd)) throw new App42Exception("Bad Request: empty user name or password");
                if (Cloud.Users.ContainsKey(uName)) throw new App42Exception("Bad Request: the user '" + uName + "' already exists");
                var user = Cloud.Users[uName] = new User(uName, pwd, emailAddress);
                Cloud.Save();
                return user;
            });

        public void GetUser(string userName, App42CallBack callBack) =>
            Cloud.Call("GetUser " + userName, callBack, () =>
                Cloud.Users.TryGetValue(userName ?? "", out User user) ? user : throw new App42Exception("Not Found: the user '" + userName + "' does not exist"));
    }
}

namespace UnityEngine.StandIn
{
    public static partial class Settings
    {
        /// <summary>GAME_CLOUD: the file that keeps the App42 cloud's users and documents between runs.</summary>
        public static string CloudFile = Env("GAME_CLOUD", Path.Combine(Directory.GetCurrentDirectory(), "App42Cloud.json"));
    }
}

namespace App42.Integration
{
    /// <summary>Only so that the game's import of this namespace compiles.</summary>
    internal static class Placeholder
    {
    }
}

namespace App42.Integration.Unity
{
    /// <summary>Only so that the game's import of this namespace compiles.</summary>
    internal static class Placeholder
    {
    }
}
