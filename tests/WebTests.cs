/*
 * Exercises the web features through the World with a local server: the internet check, feedback
 * and rate-us messages, the update check, the more-games list and remote parameters. GAME_SERVER=0
 * takes the server away, and GAME_VERSION=0.9 makes the build older than the one the server
 * offers. Downloads are cached as JSON in PlayerPrefs under keys from TemplateUtMoreGames and
 * StorageBalance, and these caches decide whether a later start asks the server again. Tests that
 * span two Isolated.Run calls share one prefs file for that reason.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game's web services through the local server: the internet check, feedback and rate-us
/// feedback, the update check, more games and the remote parameters.
/// </summary>
public class WebTests
{
    /// <summary>
    /// The store page that the first more-games entry opens when its image is clicked.
    /// </summary>
    const string Words = "https://play.example/store/apps/details?id=com.example.words";

    /// <summary>
    /// Reads the live integer value of the undo parameter, which remote parameters can change.
    /// </summary>
    static int AdsForUndo() => TemplateRoot.Instance.FindTemplate<UTXmlParser.TemplateUtParameter>("Parameter.Gameplay.WatchAdsForUndo").ValueAsInteger;

    [Fact]
    public void FeedbackShowsItsErrorsThenSendsAGoodOneAndTurnsTheSendButtonOff() => Isolated.Run(() =>
    {
        using var world = new World();
        // Sending an empty form opens the Empty dialog.
        world.Do("click Button.Feedback", "wait 0.5", "click Button.Feedback.Send", "wait 0.5");
        Assert.Equal("Dialog.Feedback.Empty is active", world.Print("Dialog.Feedback.Empty"));

        // An email with no dot after the @ opens the Error dialog, and the body field is left
        // empty afterwards.
        world.Do("click Button.Feedback.Empty.Ok", "type Input.Feedback.Body Nice", "type Input.Feedback.Email me@mail", "click Button.Feedback.Send", "wait 0.5");
        Assert.Equal("Dialog.Feedback.Error is active", world.Print("Dialog.Feedback.Error"));
        Assert.Equal("", Scene.Find("Input.Feedback.Body").GetComponent<InputField>().text);

        // A quote and letters outside ASCII reach the server as typed.
        string sent = world.Do("click Button.Feedback.Error.Ok", "type Input.Feedback.Body Say \"hi\" — Отлично",
            "type Input.Feedback.Email me@mail.com", "click Button.Feedback.Send", "wait 1");
        Assert.Contains("Feedback server: feedback from me@mail.com: Say \"hi\" — Отлично", sent);
        Assert.Equal("Dialog.Feedback.Success is active", world.Print("Dialog.Feedback.Success"));
        Assert.Equal("Dialog.Feedback is inactive", world.Print("Dialog.Feedback"));
        // A successful send turns the feedback button's parameter off and makes Send
        // non-interactive.
        Assert.Equal("Parameter.FeedbackButton.State = false", world.Print("Parameter.FeedbackButton.State"));
        Assert.False(Scene.Find("Button.Feedback.Send").GetComponent<Button>().interactable);
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void RateUsFeedbackIsSentAsSuchAndLeavesTheFeedbackButtonOn() => Isolated.Run(() =>
    {
        using var world = new World();
        string sent = world.Do("click Button.RateUs", "wait 0.5", "type Input.RateUs.Body More levels", "type Input.RateUs.Email me@mail.com",
            "click Button.RateUs.Send", "wait 1");
        Assert.Contains("Feedback server: rate-us feedback from me@mail.com: More levels", sent);
        Assert.Equal("Dialog.Feedback.Success is active", world.Print("Dialog.Feedback.Success"));
        Assert.Equal("Dialog.RateUs is inactive", world.Print("Dialog.RateUs"));
        // Unlike plain feedback, rate-us feedback leaves the feedback button's parameter on.
        Assert.Equal("Parameter.FeedbackButton.State = true", world.Print("Parameter.FeedbackButton.State"));
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void OfflineTheInternetCheckAnswersAtItsTimeoutAndFeedbackShowsNoInternet() => Isolated.Run(() =>
    {
        using var world = new World();
        string sent = world.Do("click Button.Feedback", "type Input.Feedback.Body Nice", "type Input.Feedback.Email me@mail.com",
            "click Button.Feedback.Send", "wait 4.8");
        // With no server, the check answers by timing out between 4.8 and 5.1 seconds after Send.
        Assert.Equal("Dialog.Feedback.NoInternet is inactive", world.Print("Dialog.Feedback.NoInternet"));
        sent += world.Do("wait 0.3");
        Assert.Equal("Dialog.Feedback.NoInternet is active", world.Print("Dialog.Feedback.NoInternet"));
        Assert.DoesNotContain("Feedback server", sent);
        Assert.Empty(Debug.Exceptions);
    }, "GAME_SERVER=0");

    [Fact]
    public void ASecondInternetCheckIsAnsweredOnceAtItsOwnTimeout() => Isolated.Run(() =>
    {
        using var world = new World();
        var answers = new List<string>();
        InternetConnection.Instance.CheckInternetConnection(online => answers.Add("first " + online));
        world.Do("wait 2");
        InternetConnection.Instance.CheckInternetConnection(online => answers.Add("second " + online));
        world.Do("wait 4");
        // Six seconds after the first check and four after the second, neither has been answered.
        Assert.Empty(answers);
        world.Do("wait 5");
        // The first callback is never called. The second is answered once, with False, between 4
        // and 9 seconds after it was made.
        Assert.Equal(new[] { "second False" }, answers);
        Assert.Empty(Debug.Exceptions);
    }, "GAME_SERVER=0");

    [Fact]
    public void AnOlderVersionGetsTheUpdatePathAndTheDialogWhileTheGameIsPaused() => Isolated.Run(() =>
    {
        using var world = new World();
        world.Do("wait 1");
        // The update path is set within a second.
        Assert.Equal("Parameter.Update.Path = https://play.example/store/apps/details?id=com.example.game", world.Print("Parameter.Update.Path"));
        Assert.Equal("Dialog.Update is inactive", world.Print("Dialog.Update"));
        world.Do("wait 4");
        // The dialog itself appears only after about five seconds.
        Assert.Equal("Dialog.Update is active", world.Print("Dialog.Update"));
        Assert.Contains("Application.OpenURL: https://play.example/store/apps/details?id=com.example.game", world.Do("click Button.Update.Go"));
        Assert.Empty(Debug.Exceptions);
    }, "GAME_VERSION=0.9");

    [Fact]
    public void AnUpdateFoundDuringPlayWaitsForTheHomeButton() => Isolated.Run(() =>
    {
        using var world = new World();
        world.Do("click Button.Mode.Normal", "wait 5");
        // An update found during a round does not interrupt it. The dialog waits until the player
        // goes home.
        Assert.Equal("Dialog.Update is inactive", world.Print("Dialog.Update"));
        world.Do("click Button.Pause", "click Button.Pause.Home", "wait 1");
        Assert.Equal("Dialog.Update is active", world.Print("Dialog.Update"));
        Assert.Empty(Debug.Exceptions);
    }, "GAME_VERSION=0.9");

    [Fact]
    public void MoreGamesDownloadsCachesAndShowsTheListWithItsImages() => Isolated.Run(() =>
    {
        using var world = new World();
        world.Do("click Button.MoreGames", "wait 0.5");
        Assert.Equal("Text.MoreGames.Name = Example Words", world.Print("Text.MoreGames.Name"));
        Assert.Equal(80, Scene.Find("Image.MoreGames.Game").GetComponent<RawImage>().texture.width);
        // The whole downloaded list is cached, including games that are not shown.
        Assert.Contains("Example Racer", PlayerPrefs.GetString(TemplateUtMoreGames.LAST_VERSION_JSON));

        world.Do("click Button.MoreGames.Next");
        Assert.Equal("Text.MoreGames.Name = Example Puzzle", world.Print("Text.MoreGames.Name"));
        world.Do("click Button.MoreGames.Previous");
        // Previous returns to the first game, and its image opens that game's store page.
        Assert.Contains("Application.OpenURL: " + Words, world.Do("click Image.MoreGames.Game"));
        Assert.Empty(Debug.Exceptions);
    });

    /// <summary>A failed first download caches nothing, so the next start gets the games (not an empty list for a week).</summary>
    [Fact]
    public void AFailedDownloadIsNotCachedAndTheMenuWaitsForTheList()
    {
        string prefs = "GAME_PREFS=" + World.NewPrefsFile();
        Isolated.Run(() =>
        {
            using var world = new World();
            world.Do("click Button.MoreGames", "wait 1", "quit");
            // Offline, the menu shows no name and caches nothing, so the second run downloads the
            // list again.
            Assert.Equal("Text.MoreGames.Name = null", world.Print("Text.MoreGames.Name"));
            Assert.Empty(Debug.Exceptions);
        }, prefs, "GAME_SERVER=0");
        Isolated.Run(() =>
        {
            using var world = new World();
            world.Do("wait 1", "click Button.MoreGames", "wait 0.5");
            Assert.Equal("Text.MoreGames.Name = Example Words", world.Print("Text.MoreGames.Name"));
            // The second run's start also downloads and caches the remote parameters.
            Assert.Contains("\"value\":\"3\"", PlayerPrefs.GetString(StorageBalance.LAST_PARAMETERS_JSON));
            Assert.Empty(Debug.Exceptions);
        }, prefs);
    }

    [Fact]
    public void RemoteParametersAreDownloadedThenReadFromTheCacheOverTheXmlValue()
    {
        string prefs = "GAME_PREFS=" + World.NewPrefsFile();
        Isolated.Run(() =>
        {
            using var world = new World();
            world.Do("wait 1", "quit");
            // In the run that downloads the parameters, the value stays 4 even though 3 is cached.
            Assert.Equal(4, AdsForUndo());
            Assert.Contains("\"value\":\"3\"", PlayerPrefs.GetString(StorageBalance.LAST_PARAMETERS_JSON));
            Assert.Empty(Debug.Exceptions);
        }, prefs);
        Isolated.Run(() =>
        {
            using var world = new World();
            // At the next start, the cached 3 is applied before any wait.
            Assert.Equal(3, AdsForUndo());
            Assert.Empty(Debug.Exceptions);
        }, prefs);
    }

    [Fact]
    public void ParametersCheckedThisWeekAreNotAskedForAgain() => Isolated.Run(() =>
    {
        string cached = "{\"ver\":\"0\",\"collection\":[{\"id\":\"1\",\"key\":\"Parameter.Gameplay.WatchAdsForUndo\",\"value\":\"5\"}]}";
        PlayerPrefs.SetString(StorageBalance.LAST_PARAMETERS_JSON, cached);
        // A check one day ago falls within the week, so nothing is downloaded: the value is the
        // cached 5 and the cache string is unchanged.
        PlayerPrefs.SetString(StorageBalance.PARAMETERS_LAST_CHECK_DATE, DateTime.Now.AddDays(-1).ToString());
        using var world = new World();
        world.Do("wait 1");
        Assert.Equal(5, AdsForUndo());
        Assert.Equal(cached, PlayerPrefs.GetString(StorageBalance.LAST_PARAMETERS_JSON));
        Assert.Empty(Debug.Exceptions);
    }, "GAME_PREFS=" + World.NewPrefsFile());
}
