using System;

/// <summary>
/// A queued spawn of GamePlayObjectsGenerator.Spawns: CurrentTime is the time left, counted down
/// by the generator while the game runs; at zero the callback runs.
/// </summary>
public class SpawnInvoke
{
    public float CurrentTime;
    public Action Callback;

    public SpawnInvoke(float time, Action callback)
    {
        CurrentTime = time;
        Callback = callback;
    }
}
