// Stand-in for the App42 cloud SDK (com.shephertz.app42.paas.sdk.csharp and .user, plus the
// App42.Integration namespaces that the game only imports): the cloud is kept in memory for the
// run (users here, JSON documents in Storage.cs). Every call answers its App42CallBack from the
// frame loop: OnSuccess with the response, or OnException with an App42Exception when the user or
// document is missing or already exists, the JSON is not an object, or the device is offline
// (Settings.Online). App42Log.SetDebug(true) logs each call and its outcome.
using System;
using System.Collections.Generic;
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

    /// <summary>The in-memory cloud: users by name, JSON documents by database and collection.</summary>
    internal static class Cloud
    {
        internal static readonly Dictionary<string, User> Users = new Dictionary<string, User>();
        static readonly Dictionary<(string, string), List<string>> sDocuments = new Dictionary<(string, string), List<string>>();

        internal static List<string> Documents(string db, string collection)
        {
            if (!sDocuments.TryGetValue((db, collection), out List<string> documents))
                sDocuments[(db, collection)] = documents = new List<string>();
            return documents;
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
                return Cloud.Users[uName] = new User(uName, pwd, emailAddress);
            });

        public void GetUser(string userName, App42CallBack callBack) =>
            Cloud.Call("GetUser " + userName, callBack, () =>
                Cloud.Users.TryGetValue(userName ?? "", out User user) ? user : throw new App42Exception("Not Found: the user '" + userName + "' does not exist"));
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
