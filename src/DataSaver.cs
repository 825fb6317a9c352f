/*
 * Saves one snapshot slot of game state to PlayerPrefs: pucks, multiply objects, score, move state
 * and spawn timers. Each value goes under a constant key prefix with the slot number Counter
 * appended. The constructors copy their inputs and then call SaveInStorage, so building an
 * instance writes it to storage. The Set methods each rewrite one field and its key, LoadData
 * reads a slot back into this object, and ResetSave deletes the slot's keys. Save2Controller keeps
 * an array of these and moves history between slots by building new instances with a different
 * counter.
 */
using System;
using UnityEngine;

[Serializable]
public class DataSaver
{
    const string KEY_FOR_SAVING_PUX_INFO = "KEY_FOR_SAVING_PUX_INFO";
    const string KEY_FOR_SAVING_MULTIPLY_INFO = "KEY_FOR_SAVING_MULTIPLY_INFO";
    const string KEY_FOR_SAVING_CURRENT_SCORE = "KEY_FOR_SAVING_CURRENT_SCORE";
    const string KEY_FOR_SAVING_STATE_OF_MOVING = "KEY_FOR_SAVING_STATE_OF_MOVING";
    const string KEY_FOR_SAVING_SPAWN_INFO = "KEY_FOR_SAVING_SPAWN_INFO";

    public SpawnInformation[] SpawnInfo;
    public MultiplyInformation[] MultiplyInfo;
    public PuckInformation[] PuckInfo;
    public int CurrentScore;
    public bool StateCanMoving;
    /// <summary>
    /// Slot number appended to every key, e.g. slot 2 stores the score under
    /// KEY_FOR_SAVING_CURRENT_SCORE2.
    /// </summary>
    int Counter;

    /// <summary>
    /// Writes nothing to storage; the fields stay at their defaults until LoadData or a Set method
    /// is called.
    /// </summary>
    public DataSaver() { }

    public DataSaver(DataSaver OldData, int counter)
    {
        // A null source returns before anything is set or written, so the result is an empty
        // object with Counter 0 that has not been saved.
        if (OldData == null)
        {
            return;
        }
        Counter = counter;
        // The arrays are shared with OldData, not duplicated. SpawnInfo is not taken from OldData;
        // SaveInStorage rebuilds it from the live spawns.
        PuckInfo = OldData.PuckInfo;
        MultiplyInfo = OldData.MultiplyInfo;
        StateCanMoving = OldData.StateCanMoving;
        CurrentScore = OldData.CurrentScore;

        SaveInStorage();
    }

    public DataSaver(PuckInformation[] puckInfo,
        MultiplyInformation[] multiplyInfo,
        bool stateOfMoving,
        int currentScore,
        int counter)
    {
        Counter = counter;
        PuckInfo = puckInfo;
        MultiplyInfo = multiplyInfo;
        StateCanMoving = stateOfMoving;
        CurrentScore = currentScore;
        // Writes every field to slot `counter` at once, so constructing an instance is itself a
        // save.
        SaveInStorage();
    }

    public void SetScore(int score)
    {
        CurrentScore = score;
        PlayerPrefs.SetInt(KEY_FOR_SAVING_CURRENT_SCORE + Counter.ToString(), CurrentScore);
    }

    public void SetPuxInfo(PuckInformation[] info)
    {
        PuckInfo = info;
        PlayerPrefs.SetString(KEY_FOR_SAVING_PUX_INFO + Counter.ToString(), Lib.SerializeToString(PuckInfo));
    }

    public void SetMultiplyInfo(MultiplyInformation[] info)
    {
        MultiplyInfo = info;
        PlayerPrefs.SetString(KEY_FOR_SAVING_MULTIPLY_INFO + Counter.ToString(), Lib.SerializeToString(MultiplyInfo));
    }

    public void SetMoveState(bool state)
    {
        StateCanMoving = state;
        // The bool is stored as a serialized string rather than an int, which is why LoadData
        // reads it back with GetString.
        PlayerPrefs.SetString(KEY_FOR_SAVING_STATE_OF_MOVING + Counter.ToString(), Lib.SerializeToString(StateCanMoving));
    }

    public void SaveInStorage()
    {
        PlayerPrefs.SetInt(KEY_FOR_SAVING_CURRENT_SCORE + Counter.ToString(), CurrentScore);
        // A null array is skipped, so any value stored under that key earlier stays in
        // PlayerPrefs.
        if (PuckInfo != null)
        {
            PlayerPrefs.SetString(KEY_FOR_SAVING_PUX_INFO + Counter.ToString(), Lib.SerializeToString(PuckInfo));
        }
        if (MultiplyInfo != null)
        {
            PlayerPrefs.SetString(KEY_FOR_SAVING_MULTIPLY_INFO + Counter.ToString(), Lib.SerializeToString(MultiplyInfo));
        }
        PlayerPrefs.SetString(KEY_FOR_SAVING_STATE_OF_MOVING + Counter.ToString(), Lib.SerializeToString(StateCanMoving));

        // Spawn timers always come from GamePlayObjectsGenerator.Instance at save time, never from
        // this object, so that singleton must exist whenever a DataSaver is constructed or saved.
        SpawnInfo = new SpawnInformation[GamePlayObjectsGenerator.Instance.Spawns.Count];
        for (int a = 0; a < GamePlayObjectsGenerator.Instance.Spawns.Count; a++)
        {
            SpawnInfo[a] = new SpawnInformation(GamePlayObjectsGenerator.Instance.Spawns[a].CurrentTime);
        }

        if (SpawnInfo != null)
        {
            PlayerPrefs.SetString(KEY_FOR_SAVING_SPAWN_INFO + Counter.ToString(), Lib.SerializeToString(SpawnInfo));
        }
    }

    public void ResetSave()
    {
        // The keys are deleted while Counter still holds this slot's number. Resetting Counter
        // first would delete slot 0's keys instead.
        PlayerPrefs.DeleteKey(KEY_FOR_SAVING_SPAWN_INFO + Counter.ToString());
        PlayerPrefs.DeleteKey(KEY_FOR_SAVING_CURRENT_SCORE + Counter.ToString());
        PlayerPrefs.DeleteKey(KEY_FOR_SAVING_PUX_INFO + Counter.ToString());
        PlayerPrefs.DeleteKey(KEY_FOR_SAVING_MULTIPLY_INFO + Counter.ToString());
        PlayerPrefs.DeleteKey(KEY_FOR_SAVING_STATE_OF_MOVING + Counter.ToString());

        Counter = 0;
        PuckInfo = null;
        MultiplyInfo = null;
        SpawnInfo = null;
        StateCanMoving = false;
        CurrentScore = 0;
    }

    /// <summary>
    /// Reads the slot named by `counter`, which becomes this object's Counter, so later Set and
    /// ResetSave calls use the same slot. Only fields whose stored string is non-empty are
    /// overwritten; missing keys leave the current values.
    /// </summary>
    public DataSaver LoadData(string counter)
    {
        // int.Parse throws on a non-numeric string.
        Counter = int.Parse(counter);
        // GetInt returns 0 for a missing key, so the score is always overwritten, unlike the
        // string-backed fields below.
        CurrentScore = PlayerPrefs.GetInt(KEY_FOR_SAVING_CURRENT_SCORE + counter);

        string puxInfo = PlayerPrefs.GetString(KEY_FOR_SAVING_PUX_INFO + counter);
        if (puxInfo != string.Empty)
        {
            PuckInfo = Lib.DeserializeString<PuckInformation[]>(puxInfo);
        }
        string multiplyInfo = PlayerPrefs.GetString(KEY_FOR_SAVING_MULTIPLY_INFO + counter);
        if (multiplyInfo != string.Empty)
        {
            MultiplyInfo = Lib.DeserializeString<MultiplyInformation[]>(multiplyInfo);
        }
        string canMove = PlayerPrefs.GetString(KEY_FOR_SAVING_STATE_OF_MOVING + counter);
        if (canMove != string.Empty)
        {
            StateCanMoving = Lib.DeserializeString<bool>(canMove);
        }
        string spawnInfo = PlayerPrefs.GetString(KEY_FOR_SAVING_SPAWN_INFO + counter);
        if (spawnInfo != string.Empty)
        {
            SpawnInfo = Lib.DeserializeString<SpawnInformation[]>(spawnInfo);
        }

        return this;
    }
}
