/*
 * Drives the game through a World and checks the outside services from the lines they log: the
 * App42 cloud profile and save, Play Games sign-in, Facebook and install deep links, leaderboards
 * and achievements, and the queued analytics events. Tests that span several Isolated.Run calls
 * pass the same prefs or cloud file to each call, so a best score, a cloud document or a taken
 * threshold written in one run is read in the next. Cloud seeds a remote account and score, and
 * Upload builds the exact line expected when the game writes a score back. Every test ends by
 * checking that Debug recorded no exceptions.
 */
using System.Text.RegularExpressions;
using com.shephertz.app42.paas.sdk.csharp;
using UnityEngine;
using UnityEngine.StandIn;
using UTXmlParser;
using Xunit;
using static World;

/// <summary>
/// The outside services as the game reaches them: sign-in and the cloud profile, cloud saves,
/// Facebook and install attribution, leaderboards and achievements, analytics.
/// </summary>
public class ServiceTests
{
    #region Helpers

    /// <summary>The player's account and score document in the cloud, as another device left them (after the world's start, which names the cloud's file).</summary>
    static void Cloud(string player, int score)
    {
        // Reads the save template's password, database and collection names, so call it only once
        // a World exists. It creates the account and the document through App42, as another device
        // would.
        App42API.BuildUserService().CreateUser(player, SaveInApp42Template.pwd, player + "@pux.rd", null);
        // The document is keyed by its name field, the same field the game later searches with
        // FindDocumentByKeyValue name=…, and it holds the score as a JSON number.
        App42API.BuildStorageService().InsertJSONDocument(SaveInApp42Template.dbName, SaveInApp42Template.collectionName,
            "{\"name\":\"" + player + "\",\"score\":" + score + "}", null);
    }

    /// <summary>
    /// Must match the logged text character for character, including field order and spacing. For
    /// example, Upload("ann", 250) gives App42 UpdateDocumentByKeyValue name=ann
    /// {"name":"ann","score":250}: ok.
    /// </summary>
    static string Upload(string player, int score) =>
        "App42 UpdateDocumentByKeyValue name=" + player + " {\"name\":\"" + player + "\",\"score\":" + score + "}: ok";

    #endregion

    [Fact]
    public void AtStartTheSignedInPlayersCloudBestIsFoundAndTakenAsTheLocalBest() => Isolated.Run(() =>
    {
        using var world = new World();
        // Seeded before the first wait, so the sign-in at start finds the document and the cloud
        // best of 120 replaces the fresh world's local best.
        Cloud("ann", 120);
        world.Do("wait 1");
        Assert.Contains("PlayGamesPlatform: signed in as ann", world.Output);
        Assert.Contains("App42 FindDocumentByKeyValue name=ann: ok", world.Output);
        Assert.Equal("120", Value("Parameter.Gameplay.BestScore"));
        // The signed-in name is remembered in prefs under KEY_FOR_CURRENT_USER.
        Assert.Equal("ann", PlayerPrefs.GetString("KEY_FOR_CURRENT_USER"));

        // logging out signs the player out
        Initializator.Instance.LogOut();
        Assert.False(Social.localUser.authenticated);
        Assert.Empty(Debug.Exceptions);
    }, "GAME_PLAYER=ann");

    [Fact]
    public void AGuestsSaveStaysOnTheDeviceAndTheSignedInPlayersBestGoesToTheCloudFromThePauseAndLossMenus()
    {
        // Both runs share this prefs file, so the guest's best of 250 from the first run is still
        // on the device when the player signs in during the second.
        string prefs = "GAME_PREFS=" + World.NewPrefsFile();
        Isolated.Run(() =>
        {
            using var world = new World();
            GameTests.Round(world, "Normal");
            Set("Parameter.Gameplay.BestScore", 250);
            // The first run has no GAME_PLAYER, so it plays as a guest: going home shows no load
            // dialog and makes no App42 call at all.
            world.Do("click Button.Pause", "click Button.Pause.Home", "wait 1", "quit");
            Assert.Equal("Dialog.Load is inactive", world.Print("Dialog.Load"));
            Assert.DoesNotContain("App42 ", world.Output);
            Assert.Empty(Debug.Exceptions);
        }, prefs);
        Isolated.Run(() =>
        {
            using var world = new World();
            world.Do("wait 1");
            // A player without a cloud document gets one inserted with score 0, not the device's
            // 250. That best reaches the cloud only through the dialog below.
            Assert.Contains("App42 InsertJSONDocument {\"name\":\"ann\",\"score\":0}: ok", world.Output);

            // The guest's best, moved to the player's cloud save from the pause menu's dialog; the
            // round it restarts stays paused under the menu
            GameTests.Round(world, "Blitz");
            world.Do("click Button.Pause", "click Button.Pause.Cloud");
            // The six-second wait gives the upload time to answer. Afterwards the dialog is
            // closed, while the pause menu stays over the paused round.
            Assert.Contains(Upload("ann", 250), world.Do("click Button.LoadCloud.Yes", "wait 6"));
            Assert.Equal("Dialog.LoadCloud is inactive", world.Print("Dialog.LoadCloud"));
            Assert.Equal("Menu.Pause is active", world.Print("Menu.Pause"));

            Set("Parameter.Gameplay.BestScore", 300);
            // Going home from the pause menu uploads whatever the best is at that moment, here
            // 300.
            Assert.Contains(Upload("ann", 300), world.Do("click Button.Pause.Home", "wait 1"));
            Assert.Equal("Dialog.Load is inactive", world.Print("Dialog.Load"));

            // Waiting 6.5 seconds lets the Blitz round run out, so Restart is clicked on the loss
            // menu, and that path uploads the best as well.
            world.Do("click Button.Mode.Blitz", "wait 6.5");
            Set("Parameter.Gameplay.BestScore", 320);
            Assert.Contains(Upload("ann", 320), world.Do("click Button.Restart", "wait 1"));
            Assert.Empty(Debug.Exceptions);
        }, prefs, "GAME_PLAYER=ann");
    }

    [Fact]
    public void ASavedBestIsLoadedFromTheCloudOnAnotherDeviceAndKeptOnThisOneOffline()
    {
        // The prefs file stands for this device and the cloud file for the remote store. The
        // second run gets only the cloud file, like a fresh device. The third run gets both, with
        // GAME_OFFLINE=1.
        string prefs = "GAME_PREFS=" + World.NewPrefsFile(), cloud = "GAME_CLOUD=" + World.NewFile("cloud");
        Isolated.Run(() =>
        {
            using var world = new World();
            GameTests.Round(world, "Normal");
            Set("Parameter.Gameplay.BestScore", 300);
            world.Do("click Button.Pause", "click Button.Pause.Home", "wait 1", "quit");
            Assert.Empty(Debug.Exceptions);
        }, prefs, cloud, "GAME_PLAYER=ann");
        Isolated.Run(() =>
        {
            using var world = new World();
            world.Do("wait 1");
            Assert.Contains("App42 FindDocumentByKeyValue name=ann: ok", world.Output);
            // On a device with no prefs, the 300 can only have come from the cloud document found
            // at start.
            Assert.Equal("300", Value("Parameter.Gameplay.BestScore"));
            Assert.Empty(Debug.Exceptions);
        }, cloud, "GAME_PLAYER=ann");
        Isolated.Run(() =>
        {
            using var world = new World();
            world.Do("wait 1");
            // Offline, the 300 comes from the prefs written by the first run.
            Assert.Equal("300", Value("Parameter.Gameplay.BestScore"));
            Assert.Empty(Debug.Exceptions);
        }, prefs, cloud, "GAME_PLAYER=ann", "GAME_OFFLINE=1");
    }

    [Fact]
    public void AGuestsBestAboveTheCloudBestIsMovedToThePlayerWhoSignsIn()
    {
        string prefs = "GAME_PREFS=" + World.NewPrefsFile();
        Isolated.Run(() =>
        {
            using var world = new World();
            Set("Parameter.Gameplay.BestScore", 250);
            // Gameplay.Save writes the guest's best into the shared prefs before the run quits.
            Notify("Gameplay.Save");
            world.Do("quit");
            Assert.Empty(Debug.Exceptions);
        }, prefs);
        Isolated.Run(() =>
        {
            using var world = new World();
            Cloud("ann", 120);
            world.Do("wait 1");
            // The device's 250 beats the cloud's 120, so the local best is kept and uploaded to
            // the player's document.
            Assert.Equal("250", Value("Parameter.Gameplay.BestScore"));
            Assert.Contains(Upload("ann", 250), world.Output);
            Assert.Empty(Debug.Exceptions);
        }, prefs, "GAME_PLAYER=ann");
    }

    [Fact]
    public void FacebookIsActivatedAtStartAndOnResumeAndTheInstallLinkIsAttributed() => Isolated.Run(() =>
    {
        using var world = new World();
        world.Do("wait 0.5");
        Assert.Contains("FB.Init", world.Output);
        Assert.Contains("FB.ActivateApp", world.Output);
        // Only the path segment after installs/ is kept, so the utm query is dropped. The
        // attribution is also logged as the facebookInstall analytics event.
        Assert.Equal("campaign7", Value("Parameter.Install.From"));
        Assert.Contains("Analytics.CustomEvent: facebookInstall", world.Output);
        // ActivateApp is sent again on every resume, not only at start.
        Assert.Contains("FB.ActivateApp", world.Do("pause", "resume"));
        Assert.Empty(Debug.Exceptions);
    }, "GAME_DEEP_LINK=puxers://installs/campaign7?utm_source=ads");

    [Fact]
    public void OnlyTheAppsInstallLinkIsAttributedWithoutItsQueryAndEdgeMarks() => Isolated.Run(() =>
    {
        using var world = new World();
        world.Do("wait 0.5");
        Assert.DoesNotContain("facebook install", world.Output);
        // An install path inside a web address does not start with the app's own scheme, so it is
        // not attributed.
        Settings.DeepLink = "https://example.com/puxers://installs/other";
        Assert.DoesNotContain("facebook install", world.Do("pause", "resume"));
        // The query and the leading and trailing marks around the campaign are removed, so
        // -spring_! becomes spring.
        Settings.DeepLink = "puxers://installs/-spring_!?a=1";
        world.Do("pause", "resume");
        Assert.Equal("spring", Value("Parameter.Install.From"));
        Settings.DeepLink = "puxers://open";
        // A link with the app's scheme but no installs path logs this text, yet it leaves
        // Install.From at spring.
        Assert.Contains("facebook install", world.Do("pause", "resume"));
        Assert.Equal("spring", Value("Parameter.Install.From"));
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void LeaderboardsAndAchievementsReachTheSignedInPlayersPlatform() => Isolated.Run(() =>
    {
        using var world = new World();
        world.Do("wait 1");
        Set("Parameter.Gameplay.BestScore", 300);
        // Opening the leaderboard first reports the current best of 300, then shows the platform's
        // UI.
        string shown = world.Do("click Button.Leaderboard", "click Button.Achievements");
        Assert.Contains("PlayGamesPlatform.ReportScore: 300 to Pucks.Leaderboard.Scores", shown);
        Assert.Contains("PlayGamesPlatform.ShowLeaderboardUI", shown);
        Assert.Contains("PlayGamesPlatform.ShowAchievementsUI", shown);

        // With one argument, Market.Score posts to the Scores board. Market.Save reports the
        // stored best of 300 again.
        string posted = world.Say("Market.Score(77); Market.Score('Pucks.Leaderboard.Crowns',3); Market.Show.Leaderboard('Pucks.Leaderboard.Crowns'); Market.Save()");
        Assert.Contains("ReportScore: 77 to Pucks.Leaderboard.Scores", posted);
        Assert.Contains("ReportScore: 3 to Pucks.Leaderboard.Crowns", posted);
        Assert.Contains("ShowLeaderboardUI: Pucks.Leaderboard.Crowns", posted);
        Assert.Contains("ReportScore: 300 to Pucks.Leaderboard.Scores", posted);

        // Reaching 10 crowns reports the first King achievement level at 100 percent progress.
        Set("Parameter.Gameplay.Crowns", 10);
        Assert.Contains("PlayGamesPlatform.ReportProgress: Pucks.King.level.1 100", world.Output);
        Assert.Empty(Debug.Exceptions);
    }, "GAME_PLAYER=ann");

    [Fact]
    public void WithoutASignedInPlayerNoScoreIsPostedNoSingleBoardShownAndSaveTriesToSignIn() => Isolated.Run(() =>
    {
        using var world = new World();
        world.Do("wait 1");
        // No GAME_PLAYER is set, so the player is not signed in. The extra 0.1-second wait lets
        // Save's sign-in attempt come back as a failure.
        string output = world.Say("Market.Score(77); Market.Show.Leaderboard('Pucks.Leaderboard.Crowns'); Market.Save()") + world.Do("wait 0.1");
        Assert.DoesNotContain("ReportScore", output);
        Assert.DoesNotContain("ShowLeaderboardUI", output);
        Assert.Contains("sign-in failed", output);
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void AnalyticsEventsAreQueuedForTheThreeServicesAndTheCommandsAndThresholdsLogTheirs() => Isolated.Run(() =>
    {
        using var world = new World();
        world.Do("wait 1");
        // Only In.Analytics.Log is queued, which is why Tapped is missing here. The user id, both
        // transactions and Analytics.Log are sent at once.
        string now = world.Say("In.Analytics.Log('Tapped',3); In.Analytics.SendUserId('ann'); In.Analytics.Transaction('undo',0.99,'USD'); Analytics.Log('Menu','Open',1); Analytics.Buy('shuffle',1.5,'USD')");
        Assert.DoesNotContain("Tapped", now);
        Assert.Contains("Analytics.SetUserId: ann", now);
        Assert.Contains("Analytics.Transaction: undo 0.99 USD", now);
        Assert.Contains("Analytics.CustomEvent: Menu {Open=1}", now);
        Assert.Contains("Analytics.Transaction: shuffle 1.5 USD", now);

        // A score of 150 passes the 100 threshold, so Score100 joins the queue.
        Set("Parameter.Gameplay.Score", 150);
        string later = world.Do("wait 0.5");
        // One queued event goes to all three services: Unity Analytics, Facebook app events and
        // Google Analytics.
        Assert.Contains("Analytics.CustomEvent: Tapped {count=3}", later);
        Assert.Contains("FB.LogAppEvent: Tapped 1 {count=3}", later);
        Assert.Contains("GoogleAnalyticsV3.LogEvent: Google Tapped Tapped 1", later);
        Assert.Contains("Analytics.CustomEvent: Score100 {count=1}", later);
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void TheQueueSendsOneEventATenthOfASecondHoldsThemWhilePucksMoveAndSendsAllOnPause() => Isolated.Run(() =>
    {
        using var world = new World();
        world.Do("click Button.Mode.Blitz", "wait 1");
        var analytics = AnaliticsController.Instance.AnaliticsTemplate;
        analytics.LogEvent("A", 1);
        analytics.LogEvent("B", 1);
        // The first event goes out within 0.02 seconds. The second is still held at 0.08 seconds
        // and sent by 0.14, so the queue sends one event per tenth of a second.
        Assert.Contains("CustomEvent: A", world.Do("wait 0.02"));
        Assert.DoesNotContain("CustomEvent: B", world.Do("wait 0.06"));
        Assert.Contains("CustomEvent: B", world.Do("wait 0.06"));

        // Takes the screen position of a puck so the press and the 200-pixel drag below set pucks
        // moving.
        Vector3 at = Camera.main.WorldToScreenPoint(PoolManagerPuck.Instance.GetComponentInChildren<PuckGeneric>().transform.position);
        world.Do(string.Format("press {0} {1}", (int)at.x, (int)at.y), string.Format("drag {0} {1}", (int)at.x, (int)at.y - 200), "release");
        analytics.LogEvent("C", 1);
        analytics.LogEvent("D", 1);
        // While pucks move, the queue holds even after 0.3 seconds, three times its usual
        // interval.
        Assert.DoesNotContain("CustomEvent: C", world.Do("wait 0.3"));
        // Pausing sends everything still queued at once.
        string paused = world.Do("pause");
        Assert.Contains("CustomEvent: C", paused);
        Assert.Contains("CustomEvent: D", paused);
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void AThresholdLogsOnceWhenPassedAndStaysTakenInLaterRuns()
    {
        string prefs = "GAME_PREFS=" + World.NewPrefsFile();
        Isolated.Run(() =>
        {
            using var world = new World();
            // A score of exactly 100 does not pass the threshold, and an Ads.Shown of 1 with a
            // ShowAd notice logs no AdsShown1. The undo notice does log AdsUndo1.
            Set("Parameter.Gameplay.Score", 100);
            Set("Parameter.Ads.Shown", 1);
            Notify("ShowAd");
            AnaliticsController.Instance.OnAdUndoNotify(1);
            string first = world.Do("wait 0.5");
            Assert.DoesNotContain("Score100", first);
            Assert.DoesNotContain("AdsShown1", first);
            Assert.Contains("CustomEvent: AdsUndo1", first);
            Assert.DoesNotContain("GameSession1", world.Output);
            Set("Parameter.Gameplay.Score", 101);
            Set("Parameter.Gameplay.Score", 200);
            // Going from 101 to 200 passes the threshold once, so Score100 is logged exactly once.
            Assert.Single(Regex.Matches(world.Do("wait 0.5"), "CustomEvent: Score100"));
            world.Do("quit");
            Assert.Empty(Debug.Exceptions);
        }, prefs);
        Isolated.Run(() =>
        {
            using var world = new World();
            Set("Parameter.Gameplay.Score", 300);
            world.Do("wait 0.5");
            // GameSession1 appears only in the second run. Score100 stays taken from the shared
            // prefs, so a score of 300 does not log it again.
            Assert.Contains("CustomEvent: GameSession1", world.Output);
            Assert.DoesNotContain("Score100", world.Output);
            Assert.Empty(Debug.Exceptions);
        }, prefs);
    }
    [Fact]
    public void LossesAreCountedPerDayTheThirdSendsItsEventAndANewDaySendsTheCountOnce() => Isolated.Run(() =>
    {
        using var world = new World();
        // One loss: start Blitz, let the round run out, then restart from the loss menu.
        string Lose() => world.Do("click Button.Mode.Blitz", "wait 6.5", "click Button.Restart", "wait 0.5");
        // Counts matches in the whole output so far, not just the last command's.
        int Sent(string text) => Regex.Matches(world.Output, "Analytics.CustomEvent: " + text).Count;

        Lose();
        Lose();
        Assert.Equal(0, Sent("User play more than two session per day"));
        Lose();
        Assert.Equal(1, Sent("User play more than two session per day"));
        Assert.Equal(0, Sent("Count Of Session Per Day"));

        // Sets the stored day to the one after today, wrapping at 365. Day 40 gives 41, and day
        // 365 gives 365 % 365 + 1 = 1.
        Set("Parameter.CurrentDay", System.DateTime.UtcNow.DayOfYear % 365 + 1);
        Lose();
        Lose();
        // The first loss on the new day sends the previous day's count, and only once over the two
        // losses. The day's count then restarts, so it reads 2.
        Assert.Equal(1, Sent("Count Of Session Per Day"));
        Assert.Equal("2", Value("Parameter.Loose.SessionDayCount"));
        Assert.Empty(Debug.Exceptions);
    });
}
