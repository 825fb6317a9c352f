// Stand-in for the engine's social API (Social, UnityEngine.SocialPlatforms and the Game Center
// platform): sign-in signs in the player that Settings.Player names (GAME_PLAYER), or fails without
// one; reports and shows are logged. Answers come from the frame loop, as the platforms' did.
using System;
using UnityEngine.SocialPlatforms;
using UnityEngine.StandIn;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    /// <summary>The engine's own platform, Social.Active until another is activated; the base of the others.</summary>
    public class Local : ISocialPlatform
    {
        internal readonly Player mUser;

        public Local()
        {
            mUser = new Player(GetType().Name);
        }

        public ILocalUser localUser => mUser;

        public void ReportProgress(string achievementID, double progress, Action<bool> callback) =>
            Report("ReportProgress: " + achievementID + " " + progress, callback);

        public void ReportScore(long score, string board, Action<bool> callback) =>
            Report("ReportScore: " + score + " to " + board, callback);

        /// <summary>
        /// Only logs; the engine's social API opens the platform's achievements view here.
        /// </summary>
        public void ShowAchievementsUI() => Debug.Log(GetType().Name + ".ShowAchievementsUI");

        public void ShowLeaderboardUI() => Debug.Log(GetType().Name + ".ShowLeaderboardUI");

        /// <summary>Succeeds for a signed-in player only.</summary>
        void Report(string what, Action<bool> callback)
        {
            bool ok = mUser.authenticated;
            Debug.Log(GetType().Name + "." + what + (ok ? "" : " (failed: not signed in)"));
            if (callback != null) Engine.Schedule(0f, () => callback(ok));
        }
    }

    /// <summary>The local user of a platform; its id is "0" until signed in.</summary>
    internal class Player : ILocalUser
    {
        readonly string mPlatform;

        public Player(string platform)
        {
            mPlatform = platform;
        }

        public string id { get; private set; } = "0";
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            Engine.Schedule(0f, () =>
            {
                if (!authenticated && Settings.Player != "")
                {
                    id = Settings.Player;
                    authenticated = true;
                }
                Debug.Log(mPlatform + ": " + (authenticated ? "signed in as " + id : "sign-in failed (no player)"));
                callback?.Invoke(authenticated);
            });
        }

        public void SignOut()
        {
            Debug.Log(mPlatform + ": signed out");
            id = "0";
            authenticated = false;
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform : Local
    {
        /// <summary>
        /// Only logs and answers true through Engine.Schedule; unlike Game Center, it clears no
        /// achievements.
        /// </summary>
        public static void ResetAllAchievements(Action<bool> callback)
        {
            Debug.Log("GameCenterPlatform.ResetAllAchievements");
            if (callback != null) Engine.Schedule(0f, () => callback(true));
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform sActive;

        public static ISocialPlatform Active
        {
            get { return sActive ?? (sActive = new Local()); }
            set { sActive = value; }
        }

        public static ILocalUser localUser => Active.localUser;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) =>
            Active.ReportProgress(achievementID, progress, callback);

        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);

        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();

        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}
