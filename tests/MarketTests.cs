/*
 * Drives the outside-service paths through the World harness: store purchases through a Billing
 * class whose purchases fail as unpaid unless ApproveNextPurchase is called first, rewarded and
 * interstitial ads, sharing, tweeting, notifications and the rate prompt. Results are checked
 * through the log text that World.Do and World.Say return, parameters, storage, PlayerPrefs and
 * window states, so the exact wording of those log lines is what the tests rely on. Extra run
 * settings such as GAME_NO_ADS=1 and GAME_OFFLINE=1 put a run into the no-ad or offline case. A
 * loss in blitz, five idle seconds, is the quick way to reach the undo window.
 */
using System;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UTXmlParser;
using Xunit;
using static World;

/// <summary>
/// The outside services as the player reaches them: the shop and its purchases, the purchase, ad
/// and share that pay for an undo (and the windows for nudge and shuffle), the ads, share, Twitter,
/// the rate prompt, and the local and push notifications.
/// </summary>
public class MarketTests
{
    #region Helpers

    /// <summary>
    /// Uses activeInHierarchy, so an object under an inactive parent reads as inactive.
    /// </summary>
    static bool Active(string name) => Scene.Find(name).activeInHierarchy;

    /// <summary>
    /// Expects a Button on the object; GetComponent returns null without one and the read then
    /// throws.
    /// </summary>
    static bool Interactable(string name) => Scene.Find(name).GetComponent<Button>().interactable;

    /// <summary>Loses a blitz round (no move for five seconds) and opens the undo window.</summary>
    static void LoseAndOpenUndo(World world)
    {
        // 6.5 s without a move passes blitz's five seconds and loses; the extra 0.1 s lets the
        // undo window open.
        world.Do("click Button.Mode.Blitz", "wait 6.5", "click Button.Loose.Undo", "wait 0.1");
        Assert.Equal("Dialog.Undo is active", world.Print("Dialog.Undo"));
    }

    #endregion

    [Fact]
    public void TheShopFailsAnUnpaidPurchaseAndABoughtNoAdsItemTurnsAdsOffForGood()
    {
        // Both runs share one prefs file, so the second run sees the purchase made in the first.
        string prefs = "GAME_PREFS=" + World.NewPrefsFile();
        Isolated.Run(() =>
        {
            using var world = new World();
            Assert.Contains("OpenIAB.init: com.google.play", world.Output);
            world.Do("click Button.Shop", "click Button.Market.Tab.Bonus");
            // Opening the bonus tab hides the extras tab.
            Assert.Equal("Market.Tab.Extras is inactive", world.Print("Market.Tab.Extras"));
            world.Do("click Button.Market.Tab.Extras", "click Item.NoAds.more");
            Assert.Equal("Buy once: no ads between games, ever.", Scene.Find("Dialog.Market.More.info").GetComponent<Text>().text);

            // No approval is pending, so the purchase fails as unpaid, ads stay on and the buy
            // dialog closes.
            string unpaid = world.Do("click Item.NoAds.buy", "click Dialog.Market.Buy.ok", "wait 0.1");
            Assert.Contains("com.example.game.noads: failed, not paid", unpaid);
            Assert.Equal("false", Value("Parameter.BuyOffADS"));
            Assert.Equal("Dialog.Market.Buy is inactive", world.Print("Dialog.Market.Buy"));

            // The approval covers the next purchase only.
            Billing.ApproveNextPurchase();
            string bought = world.Do("click Item.NoAds.buy", "click Dialog.Market.Buy.ok", "wait 0.1");
            Assert.Equal("true", Value("Parameter.BuyOffADS"));
            Assert.Equal("Button.NoAds is inactive", world.Print("Button.NoAds"));
            // The purchase is recorded three ways: the parameter, the blocked flag in local
            // storage and a push-notification tag in PlayerPrefs.
            Assert.Equal(true, TemplateRoot.Instance.FindTemplate<TemplateUtStorage>("Storage.Local").GetValue("Advertizer.Blocked"));
            Assert.Equal("true", PlayerPrefs.GetString("PushNotification.Tag.noads"));
            Assert.Contains("Ads are off. Thank you!, push, 1000, 0,", bought);
            world.Do("click Button.Market.Back", "click Button.Shop");
            // Back in the shop, the item can no longer be bought.
            Assert.False(Interactable("Item.NoAds.buy"));
            world.Do("quit");
            Assert.Empty(Debug.Exceptions);
        }, prefs);
        Isolated.Run(() =>
        {
            using var world = new World();
            // A fresh start reads the stored purchase and keeps the no-ads button hidden.
            world.Do("wait 0.1");
            Assert.Equal("Button.NoAds is inactive", world.Print("Button.NoAds"));
            Assert.Empty(Debug.Exceptions);
        }, prefs);
    }

    [Fact]
    public void BuyingAnUndoWaitsInTheLoadWindowForTheStoresAnswer() => Isolated.Run(() =>
    {
        using var world = new World();
        LoseAndOpenUndo(world);
        // The failed buy closes the load window through its purchase path and gives no chance.
        string failed = world.Do("click Button.Undo.Buy", "wait 0.2");
        Assert.Contains("com.example.game.undo: failed, not paid", failed);
        Assert.Contains("CLoseWindow : isforpurchase = True", failed);
        Assert.Equal("Dialog.LoadPurchase is inactive", world.Print("Dialog.LoadPurchase"));
        Assert.Equal("0", Value("Parameter.Gameplay.CountOfChance"));

        Billing.ApproveNextPurchase();
        // An approved buy gives one chance and goes back to the game without that close message.
        Assert.DoesNotContain("CLoseWindow", world.Do("click Button.Undo.Buy", "wait 0.2"));
        Assert.Equal("Dialog.LoadPurchase is inactive", world.Print("Dialog.LoadPurchase"));
        Assert.Equal("1", Value("Parameter.Gameplay.CountOfChance"));
        Assert.Equal("Dialog.Undo is inactive", world.Print("Dialog.Undo"));
        Assert.Equal("Menu.Hud is active", world.Print("Menu.Hud"));
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void ARewardedAdPaysTheUndoOnceAndRestsTheInterstitials() => Isolated.Run(() =>
    {
        using var world = new World();
        LoseAndOpenUndo(world);
        string shown = world.Do("click Button.Undo.Ads", "wait 0.2");
        Assert.Contains("Advertisement.Show: rewardedVideoZone: Finished", shown);
        // The undo counter reads 3 after a shown ad, against 4 when none could be shown.
        Assert.Equal("3", Value("Parameter.Gameplay.WatchAdsForUndo"));
        Assert.Equal("1", Value("Parameter.Gameplay.CountOfChance"));
        Assert.Equal("Dialog.Undo is inactive", world.Print("Dialog.Undo"));
        Assert.Equal("Dialog.Load is inactive", world.Print("Dialog.Load"));
        // The ad button is used up for this undo window.
        Assert.False(Interactable("Button.Undo.Ads"));

        world.Do("wait 6.5", "click Button.Loose.Undo");
        // A new loss makes the ad button usable again.
        Assert.True(Interactable("Button.Undo.Ads"));
        // Closing this window shows no interstitial, because the rewarded view has rested them.
        Assert.DoesNotContain("Advertisement.Show", world.Do("click Button.Undo.Close"));
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void EachShownAdIsCountedAndTheSecondPassesTheFirstThresholdOfShownAds() => Isolated.Run(() =>
    {
        using var world = new World();
        LoseAndOpenUndo(world);
        world.Do("click Button.Undo.Close", "wait 0.5");
        // The first close shows an interstitial, which is counted, but no threshold event has
        // fired yet.
        Assert.Equal("1", Value("Parameter.Ads.Shown"));
        Assert.DoesNotContain("AdsShown1", world.Output);
        world.Do("click Button.Loose.Undo", "click Button.Undo.Ads", "wait 0.5");
        Assert.Equal("2", Value("Parameter.Ads.Shown"));
        // The second ad shown fires the first threshold event, which carries a count of 1.
        Assert.Contains("Analytics.CustomEvent: AdsShown1 {count=1}", world.Output);
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void WithNoAdTheWindowSaysSoAndAnInterstitialShowsUntilAdsAreBlocked() => Isolated.Run(() =>
    {
        using var world = new World();
        LoseAndOpenUndo(world);
        // No ad can be shown in this run; the load window closes and the notice appears with the
        // undo buttons blocked.
        world.Do("click Button.Undo.Ads", "wait 1.5");
        Assert.Equal("Dialog.Load is inactive", world.Print("Dialog.Load"));
        Assert.True(Scene.Find("Text.Undo.NoAds").GetComponent<CanvasGroup>().alpha >= 1f);
        Assert.Equal("Image.Undo.Blocker is active", world.Print("Image.Undo.Blocker"));
        Assert.Equal("4", Value("Parameter.Gameplay.WatchAdsForUndo"));
        world.Do("wait 3.5");
        // 3.5 s later the notice is part-way through fading out, and one second after that it is
        // gone and the blocker lifted.
        float fading = Scene.Find("Text.Undo.NoAds").GetComponent<CanvasGroup>().alpha;
        Assert.True(fading > 0f && fading < 1f, "the notice fades back: " + fading);
        world.Do("wait 1");
        Assert.Equal("Image.Undo.Blocker is inactive", world.Print("Image.Undo.Blocker"));
        Assert.Equal(0f, Scene.Find("Text.Undo.NoAds").GetComponent<CanvasGroup>().alpha);

        // Closing tries an interstitial, which fails in this run; once the advertiser is blocked
        // no show is tried.
        Assert.Contains("Advertisement.Show: default zone: Failed", world.Do("click Button.Undo.Close"));
        Run("Block.Advertizer()");
        Assert.DoesNotContain("Advertisement.Show", world.Do("click Button.Loose.Undo", "click Button.Undo.Close"));
        Assert.Empty(Debug.Exceptions);
    }, "GAME_NO_ADS=1");

    [Fact]
    public void NativeXStartsItsBannerAndOffersShowAndARewardIsAddedToItsParameter() => Isolated.Run(() =>
    {
        using var world = new World();
        world.Do("wait 1.5", "click Button.Shop", "click Button.Market.Tab.Bonus");
        // The offer service is initialised during startup.
        Assert.Contains("NativeXCore.initialization: app 28269", world.Output);
        Assert.Contains("showReadyAd: Player Generated Event: shown", world.Do("click Button.Market.Video"));
        Assert.Contains("showReadyAd: Store Open: shown", world.Do("click Button.Market.Offers"));
        // An immediate second press shows nothing; after one second the offers show again.
        Assert.DoesNotContain("showReadyAd", world.Do("click Button.Market.Offers"));
        Assert.Contains("showReadyAd: Store Open: shown", world.Do("wait 1", "click Button.Market.Offers"));

        // A completed offer reward is applied within ten seconds, raising the coins to 25.
        NativeXOffers.Complete("Coins", 25);
        world.Do("wait 10");
        Assert.Equal("25", Value("Parameter.Prototype.Coins"));
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void SharingPaysTheUndoOnceAGameWithTheScoreInTheText() => Isolated.Run(() =>
    {
        using var world = new World();
        LoseAndOpenUndo(world);
        string shared = world.Do("click Button.Undo.Share", "wait 0.2");
        // The share text carries the current score, 0 after an idle blitz loss.
        Assert.Contains("putExtra(android.intent.extra.TEXT, I need a second chance in Pucks with 0 points!)", shared);
        Assert.Equal("true", Value("Parameter.Gameplay.ShareTodayForUndo"));
        Assert.Equal("1", Value("Parameter.Gameplay.CountOfChance"));
        Assert.Equal("Dialog.Undo is inactive", world.Print("Dialog.Undo"));

        world.Do("wait 6.5", "click Button.Loose.Undo");
        // Sharing pays only once per game, so the share button stays disabled on the next loss
        // while the ad button is usable.
        Assert.False(Interactable("Button.Undo.Share"));
        Assert.True(Interactable("Button.Undo.Ads"));
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void OfflineEachRewardWindowShowsItsOfflineTextForAWhile() => Isolated.Run(() =>
    {
        using var world = new World();
        world.Do("click Button.Mode.Normal", "wait 1", "click Button.Hud.Shuffle");
        // Each HUD reward button records which reward its window is for.
        Assert.Equal(ButtonsRewardType.ShuffleReward, GUIController.Instance.RewardType);
        world.Do("click Button.Shuffle.Close", "click Button.Hud.Nudge");
        Assert.Equal(ButtonsRewardType.NudgeReward, GUIController.Instance.RewardType);

        // Offline, the share attempt ends after about five seconds with the offline text shown and
        // the buttons hidden.
        world.Do("click Button.Nudge.Share", "wait 5.1");
        Assert.True(Active("Text.Nudge.Offline"));
        Assert.Equal("Nudge.Buttons is inactive", world.Print("Nudge.Buttons"));
        Assert.Equal("Dialog.Load is inactive", world.Print("Dialog.Load"));
        world.Do("wait 4");
        Assert.False(Active("Text.Nudge.Offline"));
        // The offline text is gone after four more seconds, and no share was recorded.
        Assert.Equal("false", Value("Parameter.Gameplay.ShareTodayForNudge"));

        world.Do("click Button.Nudge.Close", "wait 0.1");
        // Closing the window clears the reward type and unpauses the game.
        Assert.Equal(ButtonsRewardType.EmptyReward, GUIController.Instance.RewardType);
        Assert.False(Timer.Instance.Pause);
        Assert.Empty(Debug.Exceptions);
    }, "GAME_OFFLINE=1");

    [Fact]
    public void TheLossIsSharedAndTweetedWithItsScore() => Isolated.Run(() =>
    {
        using var world = new World();
        world.Do("click Button.Mode.Blitz", "wait 6.5");
        Set("Parameter.Gameplay.BestScore", 40);
        // The stored best, set after the loss, appears in the share text next to the score.
        Assert.Contains("putExtra(android.intent.extra.TEXT, I scored 0 in #pucks. Can you do better? My best is 40.)", world.Do("click Button.Loose.Share"));
        Assert.Contains("createChooser(UnityEngine.AndroidJavaObject, Share with)", world.Output);

        Assert.Contains("Application.OpenURL: https://twitter.com/intent/tweet?text=I%20scored%200%20in%20Pucks%21", world.Do("click Button.Loose.Tweet"));
        // Tweeting sets the social flag, and logging out from the home menu clears it.
        Assert.Equal("true", Value("Parameter.Social.Twitter"));
        world.Do("click Button.Home", "click Button.Twitter.Logout");
        Assert.Equal("false", Value("Parameter.Social.Twitter"));
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void TheRatePromptComesAfterItsSpanAndRatingEndsItWithTheStorePage() => Isolated.Run(() =>
    {
        using var world = new World();
        var storage = TemplateRoot.Instance.FindTemplate<TemplateUtStorage>("Storage.Local");
        // The rate prompt's dates live in local storage under the normalised product ID followed
        // by ".rate.".
        string key = TemplateRoot.Instance.FindTemplate<TemplateUtIdentity>().ProductIdNormalized + ".rate.";
        // Marked as shown two days ago, the prompt stays closed.
        DateTime shown = DateTime.Now.AddDays(-2);
        storage.SetValue(key + "update.year", shown.Year);
        storage.SetValue(key + "update.month", shown.Month);
        storage.SetValue(key + "update.day", shown.Day);
        world.Do("wait 3");
        Assert.Equal("Dialog.Rate is inactive", world.Print("Dialog.Rate"));

        // Three days ago is past the span; the prompt shows within 151 s.
        shown = DateTime.Now.AddDays(-3);
        storage.SetValue(key + "update.year", shown.Year);
        storage.SetValue(key + "update.month", shown.Month);
        storage.SetValue(key + "update.day", shown.Day);
        world.Do("wait 151");
        Assert.Equal("Dialog.Rate is active", world.Print("Dialog.Rate"));
        Assert.Contains("Application.OpenURL: market://details?id=com.example.game", world.Do("click Button.Rate.Now"));
        // Rating opens the store page and records in storage that the game has been rated.
        Assert.Equal(true, storage.GetValue(key + "israted"));
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void LocalNotificationsAreScheduledAtStartAndAgainOnResumeAndPushesPostTheirText() => Isolated.Run(() =>
    {
        using var world = new World();
        // The bracketed characters match the literal ")", "." and "(" of the logged call, and the
        // two \w+ cover its first two arguments.
        const string Send = "LocalNotificationReceiver[)][.]CallStatic sendNotification[(]\\w+, \\w+, ";
        Assert.Contains("CallStatic getNotificationId()", world.Output);
        // Startup schedules the daily notification with a delay of 86400 s, one day.
        Assert.Matches(Send + "[^,]+, tomorrow[.]\\w+, 0, 86400, com.unity3d.player.UnityPlayerNativeActivity\\)", world.Output);

        string resumed = world.Do("pause", "resume");
        Assert.Contains("CallStatic cancelAllNotification()", resumed);
        // Resuming cancels every notification and schedules the daily one again plus the weekly
        // one with a delay of 604800 s, seven days.
        Assert.Matches(Send + "[^,]+, tomorrow[.]\\w+, 0, 86400,", resumed);
        Assert.Matches(Send + "Can you beat your best score this week[?], week.best, 1, 604800,", resumed);

        // Sending the weekly notification now uses a delay of 0.
        Assert.Matches(Send + "Can you beat your best score this week[?], week.best, 1, 0,", world.Say("In.Notify.Now('Notify.Week')"));
        Set("Parameter.Gameplay.Score", 12);
        // A push posts the parameter's value, 12, with the given 60-second delay.
        Assert.Contains("sendNotification(Pucks, Pucks, 12, push, 1000, 60,", world.Say("In.Push(Parameter.Gameplay.Score,60.0)"));
        Run("In.PN.Send.Tag('mode','blitz')");
        // Tags are kept in PlayerPrefs under PushNotification.Tag. plus the key.
        Assert.Equal("blitz", PlayerPrefs.GetString("PushNotification.Tag.mode"));
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void InShareFillsItsParametersInEachForm() => Isolated.Run(() =>
    {
        using var world = new World();
        // Forms: no arguments gives the default text; one string is used as is; PARAMETER0 and
        // PARAMETER1 are filled from the numbers in order, and a placeholder with no number stays
        // as written; with a tag first, the text is prefixed with the first number and the tag.
        var forms = new[]
        {
            ("In.Share()", "Merge pucks with me in Pucks!"),
            ("In.Share('Just text')", "Just text"),
            ("In.Share('Score PARAMETER0 PARAMETER1',7)", "Score 7 PARAMETER1"),
            ("In.Share('Score PARAMETER0 of PARAMETER1',7,9)", "Score 7 of 9"),
            ("In.Share('#tag','Beat PARAMETER1!',7,9)", "I scored 7 in #tag. Can you do better? Beat 9!")
        };
        foreach (var (expression, text) in forms)
            Assert.Contains("putExtra(android.intent.extra.TEXT, " + text + ")", world.Say(expression));
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void AnAdMarkedForShuffleRunsTheShuffleOnceThenPaysAsBefore() => Isolated.Run(() =>
    {
        using var world = new World();
        world.Do("click Button.Mode.Normal", "wait 1");
        var ads = TemplateRoot.Instance.FindTemplate<TemplateUnityADS>();
        // The two reward expressions are replaced with counters so the test can see which one each
        // view runs.
        ads.mOnReward = Expression.Create(ads, "Ut.Math('Parameter.Gameplay.Crowns++')");
        ads.mOnRewardShuffle = Expression.Create(ads, "Ut.Math('Parameter.Gameplay.Combo++')");
        // Marks the next rewarded view as being for a shuffle.
        Run("Ut.Notify('SetShuffle')");
        for (int i = 0; i < 2; i++)
        {
            ads.ShowAdvertisementRewarded();
            world.Do("wait 0.1");
        }
        // Over the two views the normal reward ran twice and the shuffle reward once, and the ad
        // button is back to undo.
        Assert.Equal("2", Value("Parameter.Gameplay.Crowns"));
        Assert.Equal("1", Value("Parameter.Gameplay.Combo"));
        Assert.Equal(ADSButton.UNDO, ads.adsButton);
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void RewardedViewsLockInterstitialsForTheirTimeAfterTheirCount()
    {
        // A count of 0 never locks interstitials.
        var never = new AdsShowController(0, TimeSpan.FromMinutes(3));
        never.ShowRewarded();
        Assert.True(never.IsEnableShow);

        // With a count of 2, the first rewarded view leaves the timer check passing and the second
        // locks.
        var locks = new AdsShowController(2, TimeSpan.FromMinutes(3));
        locks.ShowRewarded();
        Assert.True(locks.CheckTimer());
        locks.ShowRewarded();
        Assert.False(locks.CheckTimer());

        // A zero span locks right after one view; the 2 ms sleep moves the clock past it, and
        // CheckTimer then unlocks showing.
        var expired = new AdsShowController(1, TimeSpan.Zero);
        expired.ShowRewarded();
        Assert.False(expired.IsEnableShow);
        System.Threading.Thread.Sleep(2);
        Assert.True(expired.CheckTimer());
        Assert.True(expired.IsEnableShow);
    }
}
