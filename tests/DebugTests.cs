/*
 * Drives the debug screens through their GUI buttons, picked by label in World.Do scripts that mix
 * "click <label>" with "wait <seconds>" steps, and then checks the world's state. Each test runs
 * inside Isolated.Run with its own World, which the using disposes at the end, and each test
 * finishes by asserting that Debug.Exceptions is empty, so no step may log an exception. The
 * StartLoad tests first set GUIController's RewardType to UndoReward and send the second-chance
 * notice, so that a saved move exists to load.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static World;
using static FeatureTests;
using static GameTests;

/// <summary>The debug screens' GUI buttons, clicked by their labels.</summary>
public class DebugTests
{
    [Fact]
    public void TheTestScreensButtonChecksTheInternet() => Isolated.Run(() =>
    {
        using var world = new World();

        // The half-second wait gives the check time to answer before the text that Do returns is
        // searched for its result.
        Assert.Contains("Error: is OK", world.Do("click ok", "wait 0.5"));
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void TheTESTScreensButtonsShuffleAndNudge() => Isolated.Run(() =>
    {
        using var world = new World();
        Round(world, "Normal");

        world.Do("click Shuffle");
        Assert.Equal("Block.Shuffle is active", world.Print("Block.Shuffle"));
        world.Do("wait 7", "click Nudge");
        Assert.Equal("Block.Nudge is active", world.Print("Block.Nudge"));
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void TheStartLoadButtonLoadsTheSavedMoveAgain() => Isolated.Run(() =>
    {
        using var world = new World();
        Round(world, "Normal");
        PuckGeneric[] pucks = Lay(2, -3, -5, 4, 0, -5, 16, -2, 5, 32, 2, 5);
        Fling(world, pucks[0], -3f, 0);
        world.Do("wait 3.5");
        Fling(world, pucks[2], -3f, 0);
        world.Do("wait 3.5");
        // An undo is chosen as the reward before the second-chance notice, and the two-second wait
        // lets that undo finish laying the board.
        GUIController.Instance.RewardType = ButtonsRewardType.UndoReward;
        Notify("Gameplay.Loose.SecondChance");
        world.Do("wait 2");
        // the board of the saved move, as the undo lays it
        string saved = Pucks();
        // The puck is looked up afresh by its Score rather than taken from pucks, because the undo
        // has laid the board again.
        Fling(world, PoolManagerPuck.Instance.GetComponentsInChildren<PuckGeneric>().First(p => p.Score == 16), -3f, 0);
        world.Do("wait 3.5");
        // This checks that the fling really changed the board, so the equality after StartLoad
        // shows a reload and not an unchanged board.
        Assert.NotEqual(saved, Pucks());

        world.Do("click StartLoad", "wait 0.3");
        Assert.Equal(saved, Pucks());
        Assert.Empty(Debug.Exceptions);
    });

    [Fact]
    public void TheStartLoadButtonPressedWhileAnUndosPiecesMoveUndoesOnceMoreAndShowsTheBoard() => Isolated.Run(() =>
    {
        using var world = new World();
        Round(world, "Normal");
        PuckGeneric[] pucks = Lay(2, -3, -5, 4, 0, -5, 16, -2, 5, 32, 2, 5);
        Fling(world, pucks[0], -3f, 0);
        world.Do("wait 3.5");
        // the board that the second fling saves
        string saved = Pucks();
        Fling(world, pucks[2], -3f, 0);
        world.Do("wait 3.5");
        Fling(world, pucks[1], 0, 3f);
        world.Do("wait 3.5");
        GUIController.Instance.RewardType = ButtonsRewardType.UndoReward;
        Notify("Gameplay.Loose.SecondChance");

        // StartLoad is clicked 0.1 s after the notice, while the undo's pieces still move. The
        // board must then match the one from before the second fling.
        world.Do("wait 0.1", "click StartLoad", "wait 2");
        Assert.Equal(saved, Pucks());
        // Every puck's sprite shows and no PuckUndoBehaviour is left, so the interrupted undo
        // leaves no piece half-moved.
        Assert.All(PoolManagerPuck.Instance.GetComponentsInChildren<PuckGeneric>(), p => Assert.True(p.MySprite.enabled));
        Assert.Empty(PoolManagerPuck.Instance.GetComponentsInChildren<PuckUndoBehaviour>());
        Assert.Empty(Debug.Exceptions);
    });
}
