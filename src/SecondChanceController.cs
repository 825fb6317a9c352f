using UnityEngine;

/// <summary>
/// The undo reward after a loss: the mode's spent resource is given back, the undo dialog closes,
/// the game resumes under its HUD and the last move is taken back.
/// </summary>
public class SecondChanceController : MimelixMonoBehaviour
{
    public static SecondChanceController Instance;
    public float SecondsForTimerMode = 30f;
    public int MovesForLimitMoveMode = 5;

    void Awake()
    {
        Instance = this;
    }

    public void SecondChance(GameMode mode)
    {
        PuckController pucks = PuckController.Instance;
        if (mode == GameMode.TimerMode && pucks.mTimer <= 0)
        {
            pucks.PlusTimeInTimerMode(SecondsForTimerMode);
        }
        else if (mode == GameMode.LimitMoveMode && pucks.limitCountOfMoves <= 0)
        {
            pucks.PlusMovesInLimitMoveMode(MovesForLimitMoveMode);
        }
        else if (mode == GameMode.BlitzMode)
        {
            pucks.blitzTimer = pucks.SecondsForMoveOnBlitzMode;
        }
        GUIWrapper.Instance.CommandDialogUndoHide.Execute();
        GUIController.Instance.SetPauseOff();
        GUIWrapper.Instance.CommandMenuHudShow.Execute();
        UndoTimeRevertController.Instance.StartLoadUndo();
    }
}
