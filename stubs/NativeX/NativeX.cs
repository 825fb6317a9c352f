// Stand-in for the NativeX ads plugin (the global NativeX* types): initialisation succeeds; a
// fetched placement loads after a second and a shown ad completes (e_actionCompleted). With
// Settings.Ads off (GAME_NO_ADS=1) a fetch answers e_noAdLoaded after ten seconds and a show fails
// (e_actionFailed). No offer is ever completed, so redeemRewards transfers nothing.
// TEST HOOK: UnityEngine.StandIn.NativeXOffers.Complete(name, amount) is for tests only: it stands
// for an offer the player completed, which the next redeemRewards transfers (e_rewardTransferred).
// The events are raised from the frame loop, as the plugin's messages to its handler object came.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

public class NativeXiOS
{
    public NativeXiOS(int appId, string appName)
    {
    }
}

public class NativeXAndroid
{
    internal readonly int mAppId;

    public NativeXAndroid(int appId, string publisherUserId)
    {
        mAppId = appId;
    }
}

public static class NativeXAdPlacement
{
    public const string GAMELAUNCH = "Game Launch";
    public const string MAINMENU = "Main Menu";
    public const string LEVELFAILED = "Level Failed";
    public const string STOREOPEN = "Store Open";
    public const string PLAYERGENERATED = "Player Generated Event";
}

public class NativeXReward
{
    public string RewardId;
    public string RewardName;
    public double Amount;
}

public class NativeXRewardData : List<NativeXReward>
{
}

public class NativeXHandler : MonoBehaviour
{
    public static event Action<bool> e_didSDKinitialize;
    public static event Action<NativeXRewardData> e_rewardTransferred;
    public static event Action<string> e_didAdLoad;
    public static event Action<string> e_noAdLoaded;
    public static event Action<string> e_actionCompleted;
    public static event Action<string> e_actionFailed;
    public static event Action<bool> e_userLeavingApplication;
    public static event Action<string> e_adDidExpire;
    public static event Action<bool> e_willPlayAudio;

    internal static void RewardTransferred(NativeXRewardData rewards) => e_rewardTransferred?.Invoke(rewards);
    internal static void DidSDKInitialize(bool result) => e_didSDKinitialize?.Invoke(result);
    internal static void DidAdLoad(string placement) => e_didAdLoad?.Invoke(placement);
    internal static void NoAdLoaded(string placement) => e_noAdLoaded?.Invoke(placement);
    internal static void ActionCompleted(string placement) => e_actionCompleted?.Invoke(placement);
    internal static void ActionFailed(string placement) => e_actionFailed?.Invoke(placement);
}

public static class NativeXCore
{
    const float LoadSeconds = 1f, NoFillSeconds = 10f;

    static readonly HashSet<string> sLoaded = new HashSet<string>();

    public static bool useGenericRedemptionAlerts;

    public static void initialization(NativeXAndroid android, NativeXiOS iOS)
    {
        Debug.Log("NativeXCore.initialization: app " + (android != null ? android.mAppId.ToString() : "(none)"));
        Engine.Schedule(0f, () => NativeXHandler.DidSDKInitialize(true));
    }

    public static void fetchAd(string placement)
    {
        if (Settings.Ads)
            Engine.Schedule(LoadSeconds, () =>
            {
                sLoaded.Add(placement);
                NativeXHandler.DidAdLoad(placement);
            });
        else
            Engine.Schedule(NoFillSeconds, () => NativeXHandler.NoAdLoaded(placement));
    }

    public static void showReadyAd(string placement)
    {
        bool ready = sLoaded.Remove(placement);
        Debug.Log("NativeXCore.showReadyAd: " + placement + (ready ? ": shown" : ": no ad ready"));
        if (ready) Engine.Schedule(0f, () => NativeXHandler.ActionCompleted(placement));
        else Engine.Schedule(0f, () => NativeXHandler.ActionFailed(placement));
    }

    internal static readonly NativeXRewardData sCompleted = new NativeXRewardData();

    /// <summary>Transfers the offers completed since the last call (only a test completes one).</summary>
    public static void redeemRewards()
    {
        if (sCompleted.Count == 0) return;
        var rewards = new NativeXRewardData();
        rewards.AddRange(sCompleted);
        sCompleted.Clear();
        Engine.Schedule(0f, () => NativeXHandler.RewardTransferred(rewards));
    }
}

namespace UnityEngine.StandIn
{
    /// <summary>For tests only: an offer the player completed, transferred at the next redeemRewards.</summary>
    public static class NativeXOffers
    {
        public static void Complete(string name, double amount) =>
            NativeXCore.sCompleted.Add(new NativeXReward { RewardId = name, RewardName = name, Amount = amount });
    }
}
