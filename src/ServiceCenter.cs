using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

using GooglePlayGames;

using Alvonor.Core;

public class ServiceCenter : MonoBehaviour
{
	#if UNITY_IOS
	[DllImport ("__Internal")]
	private static extern void _ReportAchievement(string achievementID, float progress);
	#endif

	void Start()
	{
		GooglePlayGames.PlayGamesPlatform.Activate();
	}

	public void Authenticate(Action<bool> callback)
	{
		Social.localUser.Authenticate(callback);
	}

	public bool IsAuthenticated
	{ get { return Social.localUser.authenticated; } }

	public void ReportAchievement(string achievementId, double progress)
	{
		if (IsAuthenticated)
		{
			Social.ReportProgress(
				achievementId,
				progress,
				success =>
				{
					if (success == true)
					{
						XLog.Out("ServiceCenter.ReportAchievement: succeeded");
					}
					else
					{
						XLog.Out("ServiceCenter.ReportAchievement: failed");
					}
				});
		}
		else
		{
			XLog.Out("ServiceCenter.ReportAchievement: failed - user not authenticated");
		}
	}

	public void ReportScore(string leaderboardId, long score)
	{
		if (IsAuthenticated)
		{
			Social.ReportScore(
				score,
				leaderboardId,
				success =>
				{
					if (success == true)
					{
						XLog.Out("ServiceCenter.ReportScore: succeeded");
					}
					else
					{
						XLog.Out("ServiceCenter.ReportScore: failed");
					}
				});
		}
		else
		{
			XLog.Out("ServiceCenter.ReportScore: failed - user not authenticated");
		}
	}

	public void ShowAllLeaderboards()
	{
		Social.ShowLeaderboardUI();
	}

	public void ShowLeaderboard(string leaderboardId)
	{
		if (Social.localUser.authenticated == true)
		{
			((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(leaderboardId);
		}
		else
		{
			XLog.Out("ServiceCenter.ShowLeaderboard: failed - user not authenticated");
		}
	}

	public void ShowAllAchievements()
	{
		Social.ShowAchievementsUI();
	}

	public void ResetAllAchievements()
	{
		if (IsAuthenticated)
		{
			GameCenterPlatform.ResetAllAchievements(
				success =>
				{
					if (success == true)
					{
						XLog.Out("ServiceCenter.ResetAllAchievements: succeeded");
					}
					else
					{
						XLog.Out("ServiceCenter.ResetAllAchievements: failed");
					}
				});
		}
		else
		{
			XLog.Out("ServiceCenter.ResetAllAchievements: failed - user not authenticated");
		}
	}

	public void SignOut()
	{
		if (IsAuthenticated)
		{
			((PlayGamesPlatform)Social.Active).SignOut();
		}
	}
}
