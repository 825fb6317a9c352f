/*
 * Drives the game through the World harness under xUnit, with each test body run inside
 * Isolated.Run, some with an extra setting such as a shared prefs file. A World takes scripted
 * input (clicks, presses, drags, waits) and the tests read back parameters, template states and
 * physics. The helpers start a round from the main menu, clear the board and lay it again through
 * the generator's restore path, place single pieces by pool hash, and turn a drag in world units
 * into screen input. Most tests end by asserting that Debug.Exceptions is empty, so any exception
 * logged during the simulated frames fails them.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UTXmlParser;
using Xunit;
using static World;

/// <summary>
/// The game as the player plays it: the start chain, the Play button and the tutorial, a round in
/// each mode, flings, merges, the other pieces, and the loss. Boards are laid with the generator's
/// own restore path where a test needs pucks at known places.
/// </summary>
public class GameTests
{
    #region Helpers

    /// <summary>Starts a round from the main menu with the mode's button; the board comes 0.2 s later.</summary>
    internal static void Round(World world, string mode)
    {
        // Shows Menu.Main first so the mode button can be reached even from inside a running
        // round, as the per-mode test does in a loop. The one-second wait covers the 0.2 s the
        // board needs to appear.
        Run("Ui.Menu.Show('Menu.Main')");
        world.Do("click Button.Mode." + mode, "wait 1");
    }

    /// <summary>
    /// Returns every active piece under the puck pool: pucks as well as coins, rocks and
    /// multipliers. Without the includeInactive flag, deactivated pieces drop out, so counts here
    /// are counts of what is on the board.
    /// </summary>
    internal static GenerateBase[] Pieces() => PoolManagerPuck.Instance.GetComponentsInChildren<GenerateBase>();

    /// <summary>Empties the board and lays pucks (score, x, y) as a restored save does; they come back in that order.</summary>
    internal static PuckGeneric[] Lay(params float[] pucks)
    {
        // Deactivating every piece clears the board, so afterwards the laid pucks are the only
        // active pieces.
        foreach (GenerateBase piece in Pieces())
            piece.SetActive(false);
        // Integer division drops a trailing incomplete triple; for example, seven floats lay two
        // pucks.
        var laid = new PuckGeneric[pucks.Length / 3];
        for (int i = 0; i < laid.Length; i++)
        {
            // Values are read as score, x, y per puck; the score is truncated to an int below.
            var at = new Vector2(pucks[3 * i + 1], pucks[3 * i + 2]);
            GamePlayObjectsGenerator.Instance.GeneratePuckFromSave((int)pucks[3 * i], at, false);
            // The generator does not return the puck, so it is found again by position within 0.01
            // units. Two pucks laid at one spot both resolve to the first match, and First throws
            // if none is found.
            laid[i] = PoolManagerPuck.Instance.GetComponentsInChildren<PuckGeneric>().First(p => Vector2.Distance(p.transform.position, at) < 0.01f);
        }
        return laid;
    }

    static GenerateBase Piece(string hash, float x, float y)
    {
        // The pooled object is cast, so a hash that yields something other than a GenerateBase
        // throws here.
        var piece = (GenerateBase)PoolManagerPuck.Instance.GetObjectByHash(hash);
        piece.SetPosition(new Vector3(x, y, 0));
        piece.SetInitState();
        return piece;
    }

    /// <summary>Presses the puck, drags the finger (dx, dy) world units away and lets go: it flies the other way.</summary>
    internal static void Fling(World world, Component puck, float dx, float dy)
    {
        Camera camera = Camera.main;
        // Both ends are converted to screen points because the World input works in screen
        // coordinates. For example, with dx = -3 the finger ends three units left of the puck and
        // the puck flies right.
        Vector3 from = camera.WorldToScreenPoint(puck.transform.position);
        Vector3 to = camera.WorldToScreenPoint(puck.transform.position + new Vector3(dx, dy, 0));
        // The drag passes through the midpoint before the end point, so the input sees a movement
        // rather than a jump. The closing 0.04 s lets the release be handled so callers can read
        // the puck's velocity at once.
        world.Do(Fmt("press {0} {1}", from), Fmt("drag {0} {1}", (from + to) / 2), Fmt("drag {0} {1}", to), "release", "wait 0.04");
    }

    /// <summary>
    /// The invariant culture writes decimals with a dot whatever the machine's locale, and z is
    /// dropped.
    /// </summary>
    static string Fmt(string format, Vector3 p) => string.Format(System.Globalization.CultureInfo.InvariantCulture, format, p.x, p.y);

    #endregion

    [Fact]
    public void TheStartChainFindsEveryTemplateAndLeavesTheMainMenuOverAPausedGame() => Isolated.Run(() =>
    {
        using var world = new World();

        Assert.Equal("Menu.Main is active", world.Print("Menu.Main"));
        // Collects GUIWrapper's public fields of any TemplateBase type, except music templates,
        // the leaderboard template and BuyProductUndoSoomla.
        FieldInfo[] templates = typeof(GUIWrapper).GetFields().Where(f => typeof(TemplateBase).IsAssignableFrom(f.FieldType)
            && !f.FieldType.Name.Contains("Music") && f.FieldType != typeof(TemplateMarketLeaderboard) && f.Name != "BuyProductUndoSoomla").ToArray();
        // The lower bound keeps Assert.All from passing vacuously if the filter were to match
        // almost nothing.
        Assert.True(templates.Length > 140);
        // The field name is the failure message, so the unbound template is named.
        Assert.All(templates, f => Assert.True(f.GetValue(GUIWrapper.Instance) != null, f.Name));
        Assert.Equal("1", Value("Parameter.GamePlay.GameSession"));
        Assert.Equal("12", Value("Parameter.Gameplay.PucksTotal"));
        Assert.Equal(9, AudioController.Instance.GetComponents<AudioSource>().Length);
        Assert.Equal(-50f, Camera.main.transform.position.z);
        Assert.True(Timer.Instance.Pause);
        Assert.Equal(GameStatus.Start, LevelGenerator.Instance.StatusGame);
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void ADestroyedWrapperLeavesNoHandlerOnTheNotifiersAndParametersThatOutliveIt() => Isolated.Run(() =>
    {
        using var world = new World();
        // Removes only the wrapper; the templates under TemplateRoot remain, and the test checks
        // what they still hold.
        UnityEngine.Object.Destroy(GUIWrapper.Instance);
        world.Do("wait 0.02");

        FieldInfo notify = typeof(TemplateUtNotifier).GetField("OnNotify", BindingFlags.Instance | BindingFlags.NonPublic);
        FieldInfo change = typeof(TemplateUtParameter).GetField("OnChange", BindingFlags.Instance | BindingFlags.NonPublic);
        // Reads the private OnNotify and OnChange delegates by reflection from every template,
        // inactive ones included, and flattens each into its handlers.
        Delegate[] handlers = TemplateRoot.Instance.GetComponentsInChildren<TemplateBase>(true)
            .Select(t => (Delegate)(t is TemplateUtNotifier ? notify.GetValue(t) : t is TemplateUtParameter ? change.GetValue(t) : null))
            .Where(d => d != null).SelectMany(d => d.GetInvocationList()).ToArray();
        // Without at least one handler, the next assertion would pass on nothing.
        Assert.NotEmpty(handlers);
        // A handler declared in a type nested in GUIWrapper counts as the wrapper's too. For a
        // top-level type the outer DeclaringType is null and simply does not match.
        Assert.DoesNotContain(handlers, h => h.Method.DeclaringType == typeof(GUIWrapper) || h.Method.DeclaringType.DeclaringType == typeof(GUIWrapper));
    });

    [Fact]
    public void PlayFirstShowsTheTutorialWhoseCloseStartsANormalRoundAndLaterGamesStartAtOnce()
    {
        // Both runs get the same prefs file, so the second starts from what the first stored.
        string prefs = "GAME_PREFS=" + World.NewPrefsFile();
        Isolated.Run(() =>
        {
            using var world = new World();
            world.Do("click Button.Play", "wait 0.5");
            Assert.Equal("Dialog.FirstTutorial is active", world.Print("Dialog.FirstTutorial"));
            Assert.Equal("Menu.Hud is inactive", world.Print("Menu.Hud"));

            world.Do("click Button.Tutorial.Play", "wait 1");
            Assert.Equal("Dialog.FirstTutorial is inactive", world.Print("Dialog.FirstTutorial"));
            Assert.Equal("Menu.Hud is active", world.Print("Menu.Hud"));
            Assert.Equal("true", Value("Parameter.SecondGame"));
            Assert.Equal(GameMode.NormalMode, PuckController.Instance.GameMode);
            Assert.False(Timer.Instance.Pause);
            // The board command prints one line per piece, so its line count must equal the number
            // of active pieces.
            Assert.Equal(Pieces().Length, world.Do("board").Trim().Split('\n').Length);
            Assert.True(Pieces().Length >= 5);
            world.Do("quit");
            Assert.Empty(Debug.Exceptions);
        }, prefs);
        // With the first game recorded in the shared prefs, Play here skips the tutorial and
        // starts a round directly.
        Isolated.Run(() =>
        {
            using var world = new World();
            world.Do("click Button.Play", "wait 1");
            Assert.Equal("Dialog.FirstTutorial is inactive", world.Print("Dialog.FirstTutorial"));
            Assert.Equal("Menu.Hud is active", world.Print("Menu.Hud"));
            Assert.False(Timer.Instance.Pause);
            Assert.NotEmpty(Pieces());
            Assert.Empty(Debug.Exceptions);
        }, prefs);
    }

    [Fact]
    public void EachModeLaysAFirstBoardOnFreeSlotsAndShowsItsCounterAndBestOverTheGamesMusic() => Isolated.Run(() =>
    {
        using var world = new World();
        // Each mode gets a distinct stored best, so the displayed value shows which key the mode
        // reads.
        Set("Parameter.Gameplay.BestScore", 55);
        Set("Parameter.Gameplay.BestScoreTimerMode", 11);
        Set("Parameter.Gameplay.BestScoreBlitzMode", 22);
        Set("Parameter.Gameplay.BestScoreLimitMoveMode", 33);
        Set("Parameter.Gameplay.BestScoreTimeGeneratingMode", 44);
        // Each tuple holds a mode, a pattern for its counter after about a second (empty for
        // Normal and TimeGenerating) and the best score it must display.
        var modes = new[] { ("Normal", "^$", "55"), ("Timer", "^4:5[89]$", "11"), ("Blitz", "^0:0[34]$", "22"), ("LimitMove", "^25$", "33"), ("TimeGenerating", "^$", "44") };
        foreach (var (mode, debug, best) in modes)
        {
            Round(world, mode);
            GenerateBase[] pieces = Pieces();
            // Only pucks are counted here; other pieces may also be on a first board.
            Assert.InRange(pieces.Count(p => p is PuckGeneric), 5, 8);
            // Every ordered pair is checked, so each pair is tested twice; any two pieces closer
            // than 2.5 units fail with the mode's name.
            foreach (GenerateBase a in pieces)
                foreach (GenerateBase b in pieces.Where(b => b != a))
                    Assert.True(Vector2.Distance(a.transform.position, b.transform.position) >= 2.5f, mode);
            Assert.Matches(debug, Value("Parameter.Debug"));
            Assert.Equal(best, Value("Parameter.Gameplay.BestScoreForDisplaying"));
            // An alpha of 0 means the menu background is hidden during play.
            Assert.Equal(0f, Scene.Find("Background.Menu").GetComponent<CanvasGroup>().alpha);
            // Either of the two gameplay tracks may be the one playing.
            Assert.Contains(new[] { "One", "Two" }, m => TemplateRoot.Instance.FindTemplate<TemplateUtMusic>("Music.Gameplay." + m).GetComponent<AudioSource>().isPlaying);
        }
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void AFlungPuckMovesSlowsBouncesOffTheEdgeAndAPieceSpawnsAfterTheMove() => Isolated.Run(() =>
    {
        using var world = new World();
        Round(world, "Normal");
        // A 2 alone near the bottom centre, so the fling below only meets the side edge.
        PuckGeneric puck = Lay(2, 0, -4)[0];

        // Dragging three units left throws the puck right at more than 10 units per second.
        Fling(world, puck, -3f, 0);
        float start = puck.Rigidbody.velocity.x;
        Assert.True(start > 10, "flung right at " + start);
        Assert.Equal(PuckState.Move, puck.State);
        bool bounced = false;
        // Polls for up to 40 frames of 0.02 s (0.8 s) until the horizontal velocity changes sign,
        // which marks the bounce.
        for (int i = 0; i < 40 && !bounced; i++)
        {
            world.Do("wait 0.02");
            bounced = puck.Rigidbody.velocity.x < 0;
        }
        Assert.True(bounced);
        // After the bounce the puck has stayed inside x = 4.1.
        Assert.True(puck.transform.position.x < 4.1f);
        // The speed after the bounce is lower than at launch.
        Assert.True(-puck.Rigidbody.velocity.x < start);

        world.Do("wait 3");
        // Two pieces: the flung puck and the one spawned after the move.
        Assert.Equal(2, Pieces().Length);
        Assert.True(puck.Rigidbody.velocity.magnitude < 1);
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void APressOnTheFrameAfterAReleaseTakesAPuckAndOnlyActivePucksInTheirNormalStateListenForPresses() => Isolated.Run(() =>
    {
        using var world = new World();
        Round(world, "Normal");
        // A 2 at (-3,-4), a 2 at (0,-4) and an 8 at (3,4).
        PuckGeneric[] pucks = Lay(2, -3, -4, 2, 0, -4, 8, 3, 4);

        // a tap, and on the frame after its release a fling of another puck
        world.Do(Fmt("press {0} {1}", Camera.main.WorldToScreenPoint(pucks[2].transform.position)), "release", "wait 0.02");
        // The fling comes on the frame right after the tap's release and must still take.
        Fling(world, pucks[0], -3f, 0);
        Assert.Equal(PuckState.Move, pucks[0].State);

        world.Do("wait 3.5");
        // The flung 2 has absorbed the 2 at rest.
        Assert.False(pucks[1].gameObject.activeSelf);
        var down = (Delegate)typeof(InputController).GetField("OnTouchDown", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(InputController.Instance);
        // The touch-down listeners must be exactly the active pucks. Both sides are sorted by
        // instance ID so order does not matter, while a stale or duplicate subscription makes the
        // sequences differ. The Cast throws if any listener is not a puck.
        Assert.Equal(Pieces().OfType<PuckGeneric>().OrderBy(p => p.GetInstanceID()), down.GetInvocationList().Select(d => d.Target).Cast<PuckGeneric>().OrderBy(p => p.GetInstanceID()));
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void SameScorePucksMergeTheScoreDoublesASecondMergeIsACombo() => Isolated.Run(() =>
    {
        using var world = new World();
        Round(world, "Normal");
        // A 2 at (-3,0), a 2 at (0,0) and a 4 at (3,0), all in one line, so a single fling right
        // chains both merges.
        PuckGeneric[] pucks = Lay(2, -3, 0, 2, 0, 0, 4, 3, 0);

        Fling(world, pucks[0], -3f, 0);
        world.Do("wait 1");

        // the moving 2 absorbs the 2 at rest; the 4 it has become stops on the other 4, which
        // is then the faster and absorbs it
        Assert.Equal(new[] { false, false, true }, pucks.Select(p => p.gameObject.activeSelf));
        Assert.Equal(8, pucks[2].Score);
        // 4 for the first merge, 8 for the second and 2^3 for the combo of two
        Assert.Equal("20", Value("Parameter.Gameplay.Score"));
        Assert.Equal("20", Value("Parameter.Gameplay.BestScore"));
        Assert.Equal("GOOD!", Value("Parameter.Gameplay.ComboFeedback"));
        // The combo counter reads 2 after two merges in one move, and both are counted in the
        // merge total.
        Assert.Equal("2", Value("Parameter.Gameplay.Combo"));
        Assert.Equal("2", Value("Parameter.Total.Merge"));
        Assert.Equal("Panel.Praise is active", world.Print("Panel.Praise"));
        Assert.Contains("Puck 8 at", world.Do("board"));
        // the "+N" and combo texts go back to their pool when their clip ends
        world.Do("wait 1.5");
        // Inactive texts are included so that the whole pool is checked, and none of them may
        // still be shown.
        Assert.DoesNotContain(PoolManagerCombo.Instance.GetComponentsInChildren<ComboTextGuiController>(true), c => c.gameObject.activeSelf);
        Assert.Equal("Panel.Praise is inactive", world.Print("Panel.Praise"));
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void TwoPucksOf2048MakeACrownThatFliesToTheCrownCount() => Isolated.Run(() =>
    {
        using var world = new World();
        Round(world, "Normal");
        PuckGeneric[] pucks = Lay(2048, -2, 0, 2048, 2, 0);

        Fling(world, pucks[0], -3f, 0);
        world.Do("wait 1");
        // The merged 2048 pair becomes 4096 and enters FinalMerge instead of resting as a normal
        // puck.
        Assert.Equal(PuckState.FinalMerge, pucks[0].State);
        Assert.Equal(4096, pucks[0].Score);

        // Six seconds cover the crown's flight, after which the puck has left the board and the
        // crown counters read 1.
        world.Do("wait 6");
        Assert.False(pucks[0].gameObject.activeSelf);
        Assert.Equal("1", Value("Parameter.Gameplay.Crowns"));
        Assert.Equal("Panel.Crown is active", world.Print("Panel.Crown"));
        Assert.Equal("1", Value("Parameter.BestGameCrowns"));
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void ACoinIsPickedUpAndAMultiplierMultipliesTheScore() => Isolated.Run(() =>
    {
        using var world = new World();
        Round(world, "Normal");
        // A 4 at (-3,0), a coin at (0,0) and an X3 multiplier at (2.5,0) lie in one line, so the
        // flung puck passes both.
        PuckGeneric puck = Lay(4, -3, 0)[0];
        GenerateBase coin = Piece("Coin", 0, 0);
        GamePlayObjectsGenerator.Instance.GenerateMultiply("X3", new Vector2(2.5f, 0));
        // The pieces are given 1.1 s before the fling.
        world.Do("wait 1.1");

        Fling(world, puck, -3f, 0);
        world.Do("wait 1");

        Assert.Equal("5", Value("Parameter.Prototype.Coins"));
        Assert.False(coin.gameObject.activeSelf);
        // The multiplier triples the puck, 4 × 3 = 12, and the round score matches.
        Assert.Equal(12, puck.Score);
        Assert.Equal("12", Value("Parameter.Gameplay.Score"));
        // Coin and multiplier are gone, and at one second after the move no new piece has spawned
        // yet.
        Assert.Single(Pieces());
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void ARockBreaksOnItsFirstHitAndAZeroPuckOnItsThird() => Isolated.Run(() =>
    {
        using var world = new World();
        Round(world, "Normal");
        PuckGeneric puck = Lay(2, -3, 0)[0];
        GenerateBase rock = Piece("Rock", 2, 0);
        world.Do("wait 1.1");

        // A shorter drag than elsewhere still carries the puck right into the rock at (2,0).
        Fling(world, puck, -2f, 0);
        world.Do("wait 1");
        Assert.False(rock.gameObject.activeSelf);

        // the zero puck is held still, and the puck is put back under it for each hit
        var zero = (ZeroPuxGeneric)Piece("Zero", 0, 5);
        // Kinematic, so the hits cannot push it away from (0,5).
        zero.Rigidbody.isKinematic = true;
        for (int hit = 1; hit <= 3; hit++)
        {
            Assert.True(zero.gameObject.activeSelf);
            // The puck is put at (0,1) with no velocity, below the zero puck, and the downward
            // drag sends it straight up.
            puck.transform.position = new Vector3(0, 1, 0);
            puck.Rigidbody.velocity = Vector2.zero;
            world.Do("wait 0.3");
            Fling(world, puck, 0, -3f);
            world.Do("wait 1");
        }
        // One more second before checking, so the third hit has been handled.
        world.Do("wait 1");
        Assert.False(zero.gameObject.activeSelf);
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void TheTimerCountsDownMergesAddTimeAndRunningOutLoses() => Isolated.Run(() =>
    {
        using var world = new World();
        Round(world, "Timer");
        PuckGeneric[] pucks = Lay(2, -2, 0, 2, 2, 0);
        // mTimer is read directly so the arithmetic below can be checked to two decimal places.
        float before = PuckController.Instance.mTimer;

        Fling(world, pucks[0], -3f, 0);
        world.Do("wait 1");
        // 1.12 s went by (the fling's frames and the wait), and the merge gave 1.25 s
        Assert.Equal(before - 1.12f + 1.25f, PuckController.Instance.mTimer, 2);

        // With two seconds left, one second later the counter reads 0:01, and 1.5 s after that
        // time has run out.
        PuckController.Instance.mTimer = 2;
        world.Do("wait 1");
        Assert.Equal("0:01", Value("Parameter.Debug"));
        world.Do("wait 1.5");
        Assert.Equal("Menu.Loose is active", world.Print("Menu.Loose"));
        Assert.Equal(GameStatus.Loose, LevelGenerator.Instance.StatusGame);
        // The phrase is compared exactly, including its run of spaces.
        Assert.Equal("NEW                                                                          RECORD", Value("Parameter.Loose.Phrase"));
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void BlitzGivesFiveSecondsForEachMove() => Isolated.Run(() =>
    {
        using var world = new World();
        Round(world, "Blitz");
        PuckGeneric puck = Lay(2, 0, 0)[0];
        // Three idle seconds stay inside the first five-second allowance.
        world.Do("wait 3");

        Fling(world, puck, -2f, 0);
        // Just under five seconds remain after the fling's frames, and the counter shows 0:04.
        Assert.Equal("0:04", Value("Parameter.Debug"));
        world.Do("wait 4");
        // After four more seconds the new allowance has not run out; after another 1.5 s it has.
        Assert.Equal("Menu.Loose is inactive", world.Print("Menu.Loose"));
        world.Do("wait 1.5");
        Assert.Equal("Menu.Loose is active", world.Print("Menu.Loose"));
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void LimitMoveCountsMovesDownCombosAddOneAndTheLastMoveLoses() => Isolated.Run(() =>
    {
        using var world = new World();
        Round(world, "LimitMove");
        // The same line-up as the merge test, so the first fling makes a combo.
        PuckGeneric[] pucks = Lay(2, -3, 0, 2, 0, 0, 4, 3, 0);

        Fling(world, pucks[0], -3f, 0);
        world.Do("wait 1");
        // one move taken, one given back by the combo
        Assert.Equal("25", Value("Parameter.Debug"));

        // One move left: the next fling uses it, which brings the counter to 0 and the loss a few
        // seconds later.
        PuckController.Instance.limitCountOfMoves = 1;
        // pucks[2] is the 8 the chain left; it is flung downward.
        Fling(world, pucks[2], 0, 3f);
        world.Do("wait 2");
        Assert.Equal("0", Value("Parameter.Debug"));
        Assert.Equal("Menu.Loose is inactive", world.Print("Menu.Loose"));
        world.Do("wait 2.5");
        Assert.Equal("Menu.Loose is active", world.Print("Menu.Loose"));
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void TimeGeneratingSpawnsPucksOnATimerUntilTheFullBoardLoses() => Isolated.Run(() =>
    {
        using var world = new World();
        Round(world, "TimeGenerating");
        // The first board's size is the baseline for the timed spawns.
        int first = Pieces().Length;

        world.Do("wait 2.5");
        // Two pieces have been spawned within 2.5 s.
        Assert.Equal(first + 2, Pieces().Length);
        world.Do("wait 20");
        // After twenty more seconds the board counts 12 and the round is lost.
        Assert.Equal("12", Value("Parameter.Gameplay.PucksLeft"));
        Assert.Equal("Menu.Loose is active", world.Print("Menu.Loose"));
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void ATimeGeneratingBoardWithNoFreeSlotLeftLosesAsAFullOne() => Isolated.Run(() =>
    {
        using var world = new World();
        // on this seed the pieces, kept FreeDistance apart, leave no free slot at eleven pucks
        UnityEngine.Random.InitState(9);
        Round(world, "TimeGenerating");
        world.Do("wait 40");
        Assert.Contains("No free slot", world.Output);
        // Fewer than twelve pucks are on the board, so the loss comes from having no free slot
        // rather than from reaching the maximum.
        Assert.InRange(PuckController.Instance.PucksCount, 1, 11);
        Assert.Equal("Menu.Loose is active", world.Print("Menu.Loose"));
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void AFullBoardLosesAfterTheSpawnAndRestartPlaysAgain() => Isolated.Run(() =>
    {
        using var world = new World();
        // A fresh prefs file shows the tutorial, so closing it starts the round.
        world.Do("click Button.Play", "click Button.Tutorial.Play", "wait 1");
        Set("Parameter.Gameplay.BestScore", 100);
        // a loss check with room on the board gives the normal round back
        PuckController.Instance.Loosing();
        Assert.Equal(GameStatus.Playing, LevelGenerator.Instance.StatusGame);

        // Only the 2 is needed; the 4 fills the second place.
        PuckGeneric puck = Lay(2, -3, 0, 4, 3, 0)[0];
        // With a maximum of two, the spawn after the move fills the board.
        PuckController.Instance.MaxCountOfPucks = 2;
        Fling(world, puck, 0, -2f);
        // the spawn comes 3 s after the move, and the loss check 3.3 s of game time (4 s) later
        world.Do("wait 3.5");
        Assert.Equal("Menu.Loose is inactive", world.Print("Menu.Loose"));
        world.Do("wait 4");
        Assert.Equal("Menu.Loose is active", world.Print("Menu.Loose"));
        Assert.Equal("TRY AGAIN!", Value("Parameter.Loose.Phrase"));
        Assert.True(Timer.Instance.Pause);

        // The maximum goes back to 12 before the restart so the new round is not full from its
        // first board.
        PuckController.Instance.MaxCountOfPucks = 12;
        world.Do("click Button.Restart", "click Button.Play", "wait 1");
        Assert.Equal("Menu.Hud is active", world.Print("Menu.Hud"));
        // The session counter has moved to the second game, and the score starts again at 0.
        Assert.Equal("2", Value("Parameter.GamePlay.GamePlaySession"));
        Assert.Equal("0", Value("Parameter.Gameplay.Score"));
        Assert.True(Pieces().Length >= 5);
        Assert.Empty(Debug.Exceptions);
    });
}
