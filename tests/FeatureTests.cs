/*
 * Plays whole rounds through the World harness and judges each feature by its effect on the board,
 * the menus, the parameters and the singletons. Every test runs inside Isolated.Run and builds a
 * World. Most then start a round with Round and lay pucks with Lay, whose arguments run in score,
 * x, y triples, fling them, and advance game time with "wait" commands before asserting. Pucks
 * turns the board into a sorted, culture-invariant string of score@x,y rounded to a tenth, so two
 * snapshots compare equal whatever the order of the pool's children. Most tests end by asserting
 * that Debug.Exceptions is empty, so an exception that was only logged still fails them.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UTXmlParser;
using Xunit;
using static World;
using static GameTests;

/// <summary>
/// The game's features as the player reaches them: pause and restart, undo, shuffle, nudge,
/// perks, the tutorials, the local save, statistics and achievements, sound and music. Undo,
/// shuffle and nudge are paid for in the reward windows; here their notifiers stand for the reward.
/// </summary>
public class FeatureTests
{
    /// <summary>The pucks on the board: score and place, a tenth of a unit near.</summary>
    internal static string Pucks() => string.Join(" ", PoolManagerPuck.Instance.GetComponentsInChildren<PuckGeneric>()
        .Select(p => FormattableString.Invariant($"{p.Score}@{p.transform.position.x:0.0},{p.transform.position.y:0.0}")).OrderBy(p => p));

    /// <summary>
    /// Pause must stop physics, the round clock and input together, and resume must give all three
    /// back. A restart from the pause menu must deal a new board and reset the round's counters.
    /// </summary>
    [Fact]
    public void PauseFreezesBodiesTheClockAndInputResumeRestoresThemAndRestartDealsAFreshBoard() => Isolated.Run(() =>
    {
        using var world = new World();
        Round(world, "Timer");
        // A 2 at (0,-4) and an 8 at (3,5) have different scores, so nothing merges and only the
        // pause is measured.
        PuckGeneric[] pucks = Lay(2, 0, -4, 8, 3, 5);
        // The velocity right after the fling is kept to compare with the one after resume.
        Fling(world, pucks[0], -3f, 0);
        Vector2 velocity = pucks[0].Rigidbody.velocity;

        world.Do("click Button.Pause");
        // Position and clock are read once paused; the fling of the other puck and two seconds of
        // waiting must change neither.
        Vector3 at = pucks[0].transform.position;
        float clock = PuckController.Instance.mTimer;
        Fling(world, pucks[1], 0, 3f);
        world.Do("wait 2");
        Assert.Equal("Menu.Pause is active", world.Print("Menu.Pause"));
        Assert.Equal(at, pucks[0].transform.position);
        Assert.Equal(clock, PuckController.Instance.mTimer);
        // A fling made while paused is ignored, so the second puck never leaves the Normal state.
        Assert.Equal(PuckState.Normal, pucks[1].State);

        world.Do("click Button.Pause.Resume");
        Assert.Equal("Menu.Hud is active", world.Print("Menu.Hud"));
        // The velocity is compared within a distance of 1, not exactly, which leaves room for the
        // frames that run after resume; the message prints the velocity on failure.
        Assert.True(Vector2.Distance(velocity, pucks[0].Rigidbody.velocity) < 1, pucks[0].Rigidbody.velocity.ToString());
        Assert.True(PuckController.Instance.mTimer < clock);

        // Lowered to 1 so that the restart's reset of this offer to 4 can be seen.
        Set("Parameter.Gameplay.WatchAdsForUndo", 1);
        world.Do("click Button.Pause", "click Button.Pause.Restart", "wait 1");
        // The 8 is gone, at least five new pieces are dealt, and after the one-second wait the
        // clock reads between 298 and 300.
        Assert.DoesNotContain("Puck 8", world.Do("board"));
        Assert.True(Pieces().Length >= 5);
        Assert.Equal("4", Value("Parameter.Gameplay.WatchAdsForUndo"));
        Assert.InRange(PuckController.Instance.mTimer, 298f, 300f);
        Assert.Equal(GameStatus.Playing, LevelGenerator.Instance.StatusGame);
        Assert.Empty(Debug.Exceptions);
    });

    /// <summary>
    /// The merge is caught midway, while the absorbed puck is kinematic and being destroyed; a
    /// pause and resume at that moment must not hand it back to physics.
    /// </summary>
    [Fact]
    public void APauseDuringAMergeLeavesThePuckBeingAbsorbedHeldAfterTheResume() => Isolated.Run(() =>
    {
        using var world = new World();
        Round(world, "Normal");
        // Two 2s sit three units apart; 0.02 s after the fling they touch and the second is
        // already Destroing.
        PuckGeneric[] pucks = Lay(2, -3, 0, 2, 0, 0);
        Fling(world, pucks[0], -3f, 0);
        world.Do("wait 0.02");
        Assert.Equal(PuckState.Destroing, pucks[1].State);

        world.Do("click Button.Pause", "click Button.Pause.Resume");
        Assert.True(pucks[1].Rigidbody.isKinematic);
        Assert.Empty(Debug.Exceptions);
    });

    /// <summary>
    /// The pause menu stays in charge: a window that resumes the game on close must not do so from
    /// under it, and Home must keep the game paused until Play is pressed.
    /// </summary>
    [Fact]
    public void ResumeIsRefusedWhileThePauseMenuIsOpenAndHomeResetsTheUndoOfferAndLeavesTheGamePausedForPlay() => Isolated.Run(() =>
    {
        using var world = new World();
        Set("Parameter.SecondGame", true);
        Round(world, "Normal");
        // A snapshot of the board, compared after Home and Play to show that the same round
        // continues.
        string board = Pucks();
        world.Do("click Button.Pause");

        // the cloud window's close resumes the game, but not from under the pause menu
        world.Do("click Button.Pause.Cloud", "click Button.LoadCloud.No");
        // The cloud dialog is closed, but the timer is still paused.
        Assert.Equal("Dialog.LoadCloud is inactive", world.Print("Dialog.LoadCloud"));
        Assert.True(Timer.Instance.Pause);

        // Home also resets the undo offer before a loss
        GUIController.Instance.ShowUndoBeforeLoseGame = false;
        world.Do("click Button.Pause.Home", "wait 1");
        Assert.Equal("Menu.Main is active", world.Print("Menu.Main"));
        Assert.True(Timer.Instance.Pause);
        Assert.True(GUIController.Instance.ShowUndoBeforeLoseGame);
        world.Do("click Button.Play", "wait 1");
        // Only Play lifts the pause and returns to the HUD with the same pucks.
        Assert.False(Timer.Instance.Pause);
        Assert.Equal("Menu.Hud is active", world.Print("Menu.Hud"));
        Assert.Equal(board, Pucks());
        Assert.Empty(Debug.Exceptions);
    });

    /// <summary>
    /// After the moves run out, an undo must restore the board, score and chance count saved before
    /// the losing fling, and the round must go on.
    /// </summary>
    [Fact]
    public void UndoAfterALossBringsBackTheLastSavedMoveWithItsScoreAndMoves() => Isolated.Run(() =>
    {
        using var world = new World();
        Round(world, "LimitMove");
        // With only two moves, the second fling ends the round in a loss.
        PuckController.Instance.limitCountOfMoves = 2;
        // Two 2s low at y -5 and two 16s high at y 5.
        PuckGeneric[] pucks = Lay(2, -3, -5, 2, 0, -5, 16, -2, 5, 16, 2, 5);
        Fling(world, pucks[0], -3f, 0);
        // 3.5 s lets the merged 4 settle and its move be saved; the snapshot taken then is what
        // the undo must bring back.
        world.Do("wait 3.5");
        string before = Pucks();
        Fling(world, pucks[2], -3f, 0);
        world.Do("wait 5");
        Assert.Equal("Menu.Loose is active", world.Print("Menu.Loose"));

        GUIController.Instance.RewardType = ButtonsRewardType.UndoReward;
        // With the reward type set to undo, firing the second-chance notifier runs the undo.
        Notify("Gameplay.Loose.SecondChance");
        world.Do("wait 2");
        Assert.Equal(before, Pucks());
        // The score of 4 comes from the 2+2 merge, and one chance has now been used.
        Assert.Equal("4", Value("Parameter.Gameplay.Score"));
        Assert.Equal("1", Value("Parameter.Gameplay.CountOfChance"));
        Assert.Equal("Menu.Hud is active", world.Print("Menu.Hud"));
        world.Do("wait 5");
        Assert.Equal("5", Value("Parameter.Debug"));
        // Five seconds later the round is still being played.
        Assert.Equal(GameStatus.Playing, LevelGenerator.Instance.StatusGame);
        Assert.Empty(Debug.Exceptions);
    });

    /// <summary>
    /// A Blitz round is lost, undone through the loss and undo buttons, then lost again; a restart
    /// from there must still deal a clean round.
    /// </summary>
    [Fact]
    public void RestartAfterAnUndoAndASecondLossDealsAFreshRound() => Isolated.Run(() =>
    {
        using var world = new World();
        Round(world, "Blitz");
        // A 2 at (-3,-5), an 8 at (3,-5) and a 16 at (-2,5), no two with the same score.
        PuckGeneric[] pucks = Lay(2, -3, -5, 8, 3, -5, 16, -2, 5);
        Fling(world, pucks[0], 0, -2f);
        world.Do("wait 3.5");
        Fling(world, pucks[2], 0, 2f);
        // Six seconds after the second fling the Blitz round is lost; the loss menu's undo and the
        // undo window's ads button then run the undo.
        world.Do("wait 6", "click Button.Loose.Undo", "click Button.Undo.Ads", "wait 1");
        Assert.Equal("Menu.Hud is active", world.Print("Menu.Hud"));
        world.Do("wait 6");
        Assert.Equal("Menu.Loose is active", world.Print("Menu.Loose"));

        // the undo left its oldest save slot empty, which the restart skips
        world.Do("click Button.Restart");
        // The Normal round started after the restart is playing, scores 0, and has no 16 from the
        // old board.
        Round(world, "Normal");
        Assert.Empty(Debug.Exceptions);
        Assert.Equal(GameStatus.Playing, LevelGenerator.Instance.StatusGame);
        Assert.Equal("0", Value("Parameter.Gameplay.Score"));
        Assert.DoesNotContain("Puck 16", world.Do("board"));
    });

    /// <summary>
    /// A shuffle redeals the same pucks and refuses a second shuffle or a nudge until it ends.
    /// </summary>
    [Fact]
    public void AShuffleDealsThePucksToNewPlacesWithTheirScoresAndRefusesAnotherShuffleOrANudge() => Isolated.Run(() =>
    {
        using var world = new World();
        Round(world, "Normal");
        // A 2, a 4 and an 8 in a row at y 0.
        Lay(2, -3, 0, 4, 0, 0, 8, 3, 0);
        string before = Pucks();

        Notify("Shuffle");
        Assert.Equal("Block.Shuffle is active", world.Print("Block.Shuffle"));
        world.Do("wait 1");
        // Both requests come while Block.Shuffle is active, and each is refused with its message
        // in the output.
        Notify("Shuffle");
        Notify("Shake");
        Assert.Contains("Shuffle is on!", world.Output);
        Assert.Contains("Nudge is on!", world.Output);
        // Six seconds outlasts the shuffle, so the block is gone afterwards.
        world.Do("wait 6");

        Assert.Equal("Block.Shuffle is inactive", world.Print("Block.Shuffle"));
        PuckGeneric[] after = PoolManagerPuck.Instance.GetComponentsInChildren<PuckGeneric>();
        // The scores are still 2, 4 and 8, every puck is Normal and visible, the places differ
        // from the snapshot, and input works again.
        Assert.Equal(new[] { 2, 4, 8 }, after.Select(p => p.Score).OrderBy(s => s));
        Assert.All(after, p => Assert.True(p.State == PuckState.Normal && p.MySprite.enabled));
        Assert.NotEqual(before, Pucks());
        Assert.True(InputController.IsWork);
        Assert.Empty(Debug.Exceptions);
    });

    /// <summary>
    /// A nudge shrinks the border, pushes the pucks so that those of equal score meet, and then
    /// restores the border.
    /// </summary>
    [Fact]
    public void ANudgeShakesTheBorderAndPushesEachPuckTowardItsMatch() => Isolated.Run(() =>
    {
        using var world = new World();
        Round(world, "Normal");
        // Two 2s at x -2 and 2, and an 8 alone at (0,6).
        PuckGeneric[] pucks = Lay(2, -2, 0, 2, 2, 0, 8, 0, 6);
        Transform border = EdgeSpriteController.Instance.transform;

        Notify("Shake");
        world.Do("wait 1");
        // One second in, the border's x scale is below 1 and the nudge block is up.
        Assert.True(border.localScale.x < 1);
        Assert.Equal("Block.Nudge is active", world.Print("Block.Nudge"));
        // the push comes 2 s of game time after the shrink began; the twos meet and merge
        world.Do("wait 2.5");
        Assert.Equal(new[] { 4, 8 }, PoolManagerPuck.Instance.GetComponentsInChildren<PuckGeneric>().Select(p => p.Score).OrderBy(s => s));
        world.Do("wait 1");
        // At 4.5 s the border's scale is exactly one again and the block is gone.
        Assert.Equal(Vector3.one, border.localScale);
        Assert.Equal("Block.Nudge is inactive", world.Print("Block.Nudge"));
        Assert.Empty(Debug.Exceptions);
    });

    /// <summary>
    /// Each perk button arms a perk for the next touched puck: Multiply doubles it, Destroyer
    /// removes it and Bounce gives it the super-bounce material. The stored counts fall with use.
    /// </summary>
    [Fact]
    public void PerksDoubleRemoveAndBounceTheNextTouchedPuckAndTheirCountsFall() => Isolated.Run(() =>
    {
        using var world = new World();
        Round(world, "Normal");
        // A 2, a 4 and an 8 at y 0, and a 16 at (0,5) that no perk touches.
        PuckGeneric[] pucks = Lay(2, -3, 0, 4, 0, 0, 8, 3, 0, 16, 0, 5);

        // a tap: the press takes the perk, the release no fling
        world.Do("click Button.Perk.Multiply");
        // Multiply is used on the 4, which reads 8 afterwards.
        Fling(world, pucks[1], 0, 0);
        world.Do("click Button.Perk.Destroyer", "wait 0.5");
        Assert.Equal(8, pucks[1].Score);
        world.Do("click Button.Perk.Destroyer");
        // Destroyer is used on the 2, which is deactivated a second later.
        Fling(world, pucks[0], 0, 0);
        world.Do("wait 1", "click Button.Perk.Bounce");
        Assert.False(pucks[0].gameObject.activeSelf);
        Fling(world, pucks[2], 0, 0);

        // Bounce is used on the 8, which gets the super-bounce material and zero drag.
        Assert.Equal(PucksPerkController.Instance.SuperBounceMaterial, pucks[2].SelfCollider2D.sharedMaterial);
        Assert.Equal(0f, pucks[2].Rigidbody.drag);
        Assert.Equal(new[] { "2", "1", "2" }, new[] { "Multiply", "Destroyer", "Bounce" }.Select(p => Value("Parameter.Gameplay.Perk." + p + "Count")));
        // The 16 keeps its score, so no perk reached an untouched puck.
        Assert.Equal(16, pucks[3].Score);
        Assert.Empty(Debug.Exceptions);
    });

    /// <summary>
    /// The tutorial pages turn with the arrow buttons, and the bar tutorial is stored as seen once
    /// dismissed.
    /// </summary>
    [Fact]
    public void TheTutorialTurnsItsPagesAndTheBarTutorialIsMarkedSeen() => Isolated.Run(() =>
    {
        using var world = new World();
        world.Do("click Button.Play", "wait 0.5", "click Button.Tutorial.Right");
        Assert.Equal("Tutorial.Page2 is active", world.Print("Tutorial.Page2"));
        Assert.Equal("Tutorial.Page1 is inactive", world.Print("Tutorial.Page1"));
        // From page 2, Right, Right, Left ends back on page 2 with page 3 hidden.
        world.Do("click Button.Tutorial.Right", "click Button.Tutorial.Right", "click Button.Tutorial.Left");
        Assert.Equal("Tutorial.Page2 is active", world.Print("Tutorial.Page2"));
        Assert.Equal("Tutorial.Page3 is inactive", world.Print("Tutorial.Page3"));

        // Tutorial.Play starts the round, and the bar's tutorial button opens its dialog; Ok
        // closes it and stores the flag.
        world.Do("click Button.Tutorial.Play", "wait 1", "click Button.Bar.Tutorial", "wait 0.5");
        Assert.Equal("Dialog.BarTutorial is active", world.Print("Dialog.BarTutorial"));
        world.Do("click Button.BarTutorial.Ok", "wait 1");
        Assert.Equal("Dialog.BarTutorial is inactive", world.Print("Dialog.BarTutorial"));
        Assert.Equal("true", Value("Parameter.Gameplay.ShowBarTutorial"));
        Assert.Empty(Debug.Exceptions);
    });

    /// <summary>
    /// Quitting mid-round and starting again brings back the last saved move; a restart then
    /// removes every save slot from the prefs.
    /// </summary>
    [Fact]
    public void AStartAfterAQuitRestoresTheSavedBoardScoreAndHistoryAndARestartClearsTheWholeSave()
    {
        // Both runs use this one prefs file, so the second run starts from what the first quit
        // with.
        string prefs = "GAME_PREFS=" + World.NewPrefsFile();
        Isolated.Run(() =>
        {
            using var world = new World();
            world.Do("click Button.Play", "click Button.Tutorial.Play", "wait 1");
            // Two 2s at y -6, an 8 at (-3,0) and a 16 at (3,5).
            PuckGeneric[] pucks = Lay(2, -3, -6, 2, 0, -6, 8, -3, 0, 16, 3, 5);
            Fling(world, pucks[0], -3f, 0);
            world.Do("wait 3.5");
            Fling(world, pucks[2], 0, -2f);
            // The 8 is flung and the game quits one second later.
            world.Do("wait 1", "quit");
            Assert.Empty(Debug.Exceptions);
        }, prefs);
        Isolated.Run(() =>
        {
            using var world = new World();
            world.Do("click Button.Play", "wait 1");
            string board = world.Do("board");
            // The restored 8 is back at (-3,0) with a score of 4 from the merge, which is the move
            // saved before the 8 was flung.
            Assert.Contains("Puck 8 at (-3.00, 0.00)", board);
            Assert.Contains("Puck 16 at (3.00, 5.00)", board);
            Assert.Equal("4", Value("Parameter.Gameplay.Score"));
            Assert.NotNull(Save2Controller.Instance.GetLastSave());

            // every slot loaded at the start is cleared, its multipliers too
            world.Do("click Button.Pause", "click Button.Pause.Restart", "wait 1");
            Assert.Equal("0", Value("Parameter.Gameplay.Score"));
            // Three slots, 0 to 2, each keep a PUX_INFO and a MULTIPLY_INFO key, and none of them
            // is left after the restart.
            Assert.DoesNotContain(new[] { "PUX_INFO", "MULTIPLY_INFO" }.SelectMany(k => new[] { 0, 1, 2 }.Select(i => "KEY_FOR_SAVING_" + k + i)), PlayerPrefs.HasKey);
            Assert.Empty(Debug.Exceptions);
        }, prefs);
    }

    /// <summary>
    /// Merge and combo totals, the best combo, weekly scores and an achievement tier are counted
    /// from play. The tier is reported only once, and a new week starts the weekly best again.
    /// </summary>
    [Fact]
    public void MergesCombosAndWeeklyScoresCountAReachedTierIsReportedOnceAndAWeekStartsTheScoresAgain() => Isolated.Run(() =>
    {
        using var world = new World();
        Round(world, "Normal");
        // A weekly best of 500 that the first round cannot beat.
        Set("Parameter.WeeklyBest", 500);
        // Two 2s with a 4 beside them; this one fling gives the asserted counts of two merges and
        // one combo.
        Fling(world, Lay(2, -3, 0, 2, 0, 0, 4, 3, 0)[0], -3f, 0);
        world.Do("wait 1");
        Assert.Equal(new[] { "2", "1", "2", "20", "500" },
            new[] { "Total.Merge", "Total.Combos", "BestGameCombos", "WeeklyPeriod", "WeeklyBest" }.Select(p => Value("Parameter." + p)));
        // Reaching the tier stores Master.level.1 as true.
        Assert.Equal("true", Value("Parameter.Master.level.1"));

        var week = TemplateRoot.Instance.FindTemplate<TemplateUtTimer>("Timer.Week");
        // Setting the weekly timer's stored time a day back and calling SetTime starts a new week.
        week.Storage.SetValue(week.StorageNameTime, DateTime.UtcNow.AddDays(-1).ToString(CultureInfo.InvariantCulture));
        week.SetTime();
        Fling(world, Lay(2, -3, 0, 2, 0, 0, 4, 3, 0)[0], -3f, 0);
        world.Do("wait 1");
        // The weekly best is now 40, this week's score alone, in place of the old 500.
        Assert.Equal("40", Value("Parameter.WeeklyBest"));
        Assert.Equal("2", Value("Parameter.Total.Combos"));
        // The tier is reached a second time, yet its ReportProgress line appears only once.
        Assert.Single(world.Output.Split('\n'), l => l.Contains("ReportProgress: Pucks.Master.level.1 100"));
        Assert.Empty(Debug.Exceptions);
    }, "GAME_PLAYER=tester");

    /// <summary>
    /// Sounds and one randomly chosen gameplay track play at full volume, and the pause menu's
    /// sound switch silences both.
    /// </summary>
    [Fact]
    public void SoundsAndTheRandomMusicPlayAtTheSetVolumeAndThePauseMenusSwitchMutesBoth() => Isolated.Run(() =>
    {
        using var world = new World();
        world.Do("click Button.Play", "click Button.Tutorial.Play", "wait 3");
        // Exactly one of the two gameplay tracks is playing; Single fails if neither or both are.
        AudioSource music = new[] { "One", "Two" }.Select(m => TemplateRoot.Instance.FindTemplate<TemplateUtMusic>("Music.Gameplay." + m)
            .GetComponent<AudioSource>()).Single(m => m.isPlaying);
        AudioSource release = AudioController.Instance.Audios.First(a => a.Hash == "Release").Source;
        Assert.Equal(1f, music.volume);
        // The menu music has faded out.
        Assert.Equal(0, TemplateRoot.Instance.FindTemplate<TemplateUtMusic>("Music.Menu").GetComponent<AudioSource>().volume);
        Fling(world, Lay(2, 0, -4)[0], -3f, 0);
        Assert.True(release.isPlaying);
        Assert.Equal(1f, release.volume);

        // Sound is switched off in the pause menu; after resuming, the next fling's release sound
        // and the music are both at 0.
        world.Do("click Button.Pause", "click Button.Pause.Sound", "click Button.Pause.Resume", "wait 2");
        Fling(world, PoolManagerPuck.Instance.GetComponentInChildren<PuckGeneric>(), 3f, 0);
        Assert.Equal(0f, release.volume);
        Assert.Equal(0f, music.volume);
        Assert.Empty(Debug.Exceptions);
    });
}
