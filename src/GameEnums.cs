/// <summary>
/// The mode of a round. Full is the name PuckController reads for the normal mode.
/// </summary>
public enum GameMode
{
    NormalMode,
    TimerMode,
    BlitzMode,
    LimitMoveMode,
    TimeGenerationMode,
    Full = NormalMode
}

public enum GameStatus
{
    Start,
    Playing,
    Pause,
    Win,
    Loose
}

public enum PuckState
{
    Init,
    Normal,
    GetVelocity,
    Move,
    Absorption,
    Destroing,
    FinalMerge
}

public enum PerkState
{
    None,
    Bounce,
    Multiply,
    Destroying
}

public enum WallState
{
    Init,
    Normal,
    Destroying
}

/// <summary>
/// The press cycle of InputController: UnPressed, Down, Stay, Up.
/// </summary>
public enum PressStates
{
    UnPressed,
    Down,
    Stay,
    Up
}

/// <summary>
/// Which reward a window's buttons give. EmptyReward is the name some buttons use for None.
/// </summary>
public enum ButtonsRewardType
{
    None,
    UndoReward,
    NudgeReward,
    ShuffleReward,
    EmptyReward = None
}

/// <summary>
/// Where a shuffle dummy is: on its way to the shuffle point (Left), waiting there
/// (FirstPosition), on its way to its new puck (SecondPosition), or arrived (Ready).
/// </summary>
public enum PositionDummy
{
    Left,
    FirstPosition,
    SecondPosition,
    Ready
}
