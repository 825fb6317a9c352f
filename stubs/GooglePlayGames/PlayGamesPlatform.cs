// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi): Activate
// makes the platform Social.Active; sign-in, reports and shows behave as the engine's social
// stand-in (UnityEngine.SocialPlatforms.Local): the player of Settings.Player (GAME_PLAYER) or nobody.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : Local
    {
        static PlayGamesPlatform sInstance;

        public static PlayGamesPlatform Activate()
        {
            if (sInstance == null)
            {
                sInstance = new PlayGamesPlatform();
                Debug.Log("PlayGamesPlatform.Activate");
            }
            Social.Active = sInstance;
            return sInstance;
        }

        /// <summary>"0" until the player is signed in.</summary>
        public string GetUserId() => mUser.authenticated ? mUser.id : "0";

        public void SignOut() => mUser.SignOut();

        public void ShowLeaderboardUI(string leaderboardId) => Debug.Log("PlayGamesPlatform.ShowLeaderboardUI: " + leaderboardId);
    }
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>Only so that the game's import of this namespace compiles.</summary>
    internal static class Placeholder
    {
    }
}
