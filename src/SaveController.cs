/*
 * Persists and restores the board for each game mode. Saving serializes the pucks that are not
 * merging, being destroyed or phantom, plus the score and any mode timer or move counter, into
 * GUIWrapper parameters; for the normal mode it also keeps spawn timers and a one-slot undo
 * snapshot in PlayerPrefs. Load reads those values back into fields and PuckController,
 * deserializes the puck list into Pux and schedules LoadPucks half a second later, which rebuilds
 * the pucks from Pux and restores the score. ResetSave clears one mode's stored board and score,
 * and ResetScore zeroes the live score one second later.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-puck record written by FindPucks and read back by LoadPucks as score, position and velocity.
/// </summary>
[System.Serializable]
public class PuckInfoForSave
{
    public int Score;
    public Vector2 Position;
    public Vector2 Velocity;

    public PuckInfoForSave()
    {
    }

    public PuckInfoForSave(int score, Vector2 position, Vector2 velocity)
    {
        Score = score;
        Position = position;
        Velocity = velocity;
    }

    /// <summary>
    /// Position is the transform's world position converted to Vector2, so its z is dropped;
    /// FindPucks builds the same record field by field rather than through this constructor.
    /// </summary>
    public PuckInfoForSave(PuckGeneric pux)
    {
        Score = pux.Score;
        Position = pux.SelfTransform.position;
        Velocity = pux.CurrentVelocity;
    }
}

/// <summary>
/// Instance is set in Awake with no duplicate check, so the last SaveController to wake becomes the
/// shared one.
/// </summary>
public class SaveController : MimelixMonoBehaviour {
    public const string COUNT_SPAWN_KEY = "SpawnCount";
    public const string MASS_TIME = "MassTime";
    private const string KEY_SAVE_STRING_UNDO = "KEY_SAVE_STRING_UNDO";
    private const string KEY_IS_PUX_CAN_MOVING = "KEY_IS_PUX_CAN_MOVING";
    private const string KEY_IS_UNDO_READY = "KEY_IS_UNDO_READY";
    private const string KEY_LOAD_UNDO = "KEY_LOAD_UNDO";
    private const string KEY_FIRST_GAME_AFTER_UPDATE = "KEY_FIRST_GAME_THIRD_UPDATE";

    public static SaveController Instance;

    public bool WasLoadFromSave;
    public int SpawnCount;
    public float[] timeSpawn;

    /// <summary>
    /// Puck list shared by FindPucks, Load and LoadPucks: FindPucks replaces it on every save, Load
    /// fills it from the stored string, and LoadPucks reads it when its timer fires, so a Saving
    /// call in between changes what LoadPucks rebuilds.
    /// </summary>
    public List<PuckInfoForSave> Pux = new List<PuckInfoForSave>();
    /// <summary>
    /// True while no undo snapshot has been taken since the pucks last moved; Saving takes a
    /// snapshot only while it is true, and ResetSave sets it back to true.
    /// </summary>
    public bool IsUndoSaveEmpty = true;
    public int SaveScore;
    public int SaveScoreTimerMode;
    public int SaveScoreBlitzMode;
    public int SaveScoreLimitMoveMode;
    public int SaveScoreTimeGeneratingMode;

    public float TimeInTimerMode;
    public float TimeInBlitzMode;
    public int CountInLimitMoveMode;

    private string SaveStringUndo;
    private string SaveString;
    private string SaveStringTimerMode;
    private string SaveStringBlitzMode;
    private string SaveStringLimitMoveMode;
    private string SaveStringTimeGeneratingMode;
    /// <summary>
    /// Set by ResetSave and consumed by ResetScore one second later.
    /// </summary>
    private bool mIsGameReset;
    private bool IsUndoResetSave = true;
    private bool LoadUndo;

    private string saveDataOnPausePux;
    private int saveDataOnPauseScore;

    /// <summary>
    /// Reads the stored undo-load flag; when it is true, false is written back, so a true flag
    /// lasts for only one Init. A missing key gives an empty string and leaves the flag false.
    /// </summary>
    public void Init() {
        string data = PlayerPrefs.GetString(KEY_LOAD_UNDO);

        if (data != null && data != string.Empty) {
            LoadUndo = Lib.DeserializeString<bool>(data);
        }
        else {
            LoadUndo = false;
        }

        if (LoadUndo) {
            PlayerPrefs.SetString(KEY_LOAD_UNDO, Lib.SerializeToString(!LoadUndo));
        }
    }

    /// <summary>
    /// Writes the live state of the given mode; each mode has its own puck string and score
    /// parameters, so saving one mode never overwrites another's board. A mode outside the five
    /// handled falls through without saving.
    /// </summary>
    public void Saving(GameMode mode, bool isPuckCanMoving) {
        if (mode == GameMode.NormalMode) {
            SaveString = FindPucks();
            GUIWrapper.Instance.ParameterSavePucks.Value = SaveString;

            // The undo snapshot is taken on the first save after the pucks stop and kept by later
            // saves while they stay stopped, because IsUndoSaveEmpty is then false. A save while
            // pucks move marks the slot empty, so the next stop takes a fresh snapshot.
            if (!isPuckCanMoving && IsUndoSaveEmpty) {
                IsUndoSaveEmpty = false;

                SaveStringUndo = FindPucks();
                PlayerPrefs.SetString(KEY_SAVE_STRING_UNDO, SaveStringUndo);
            }
            else if (isPuckCanMoving) {
                PlayerPrefs.SetString(KEY_LOAD_UNDO, Lib.SerializeToString(false));
                IsUndoSaveEmpty = true;
            }

            // Undo is reported ready exactly when a snapshot is held.
            PlayerPrefs.SetString(KEY_IS_UNDO_READY, Lib.SerializeToString(!IsUndoSaveEmpty));

            SaveScore = ScoreController.Instance.Score;
            
            SpawnCount = GamePlayObjectsGenerator.Instance.Spawns.Count;
            // Spawn count and each spawn's CurrentTime are stored separately in PlayerPrefs and
            // Load reads both back. Example: three spawns at 0.5, 1.2 and 2.0 give count 3 and a
            // three-element array of those times.
            timeSpawn = new float[SpawnCount];

            PlayerPrefs.SetInt(COUNT_SPAWN_KEY, SpawnCount);

            for (int i = 0; i < timeSpawn.Length; i++) {
                timeSpawn[i] = GamePlayObjectsGenerator.Instance.Spawns[i].CurrentTime;
            }

            PlayerPrefs.SetString(MASS_TIME, Lib.SerializeToString(timeSpawn));

            GUIWrapper.Instance.ParameterSaveScore.Value = SaveScore;
        }
        else if (mode == GameMode.TimeGenerationMode) {
            SaveStringTimeGeneratingMode = FindPucks();
            GUIWrapper.Instance.ParameterSavePucksTimeGeneratingMode.Value = SaveStringTimeGeneratingMode;

            SaveScoreTimeGeneratingMode = ScoreController.Instance.Score;
            GUIWrapper.Instance.ParameterSaveScoreTimeGeneratingMode.Value = SaveScoreTimeGeneratingMode;
        }
        else if (mode == GameMode.TimerMode) {
            // The saved timer is at least 5: a timer at 3.2 is saved as 5 and one at 12 stays 12,
            // so a restored timer mode never starts below 5.
            if (PuckController.Instance.mTimer > 5f) {
                TimeInTimerMode = PuckController.Instance.mTimer;
            }
            else {
                TimeInTimerMode = 5f;
            }
            GUIWrapper.Instance.ParameterTimerInTimerMode.Value = TimeInTimerMode;

            SaveStringTimerMode = FindPucks();
            GUIWrapper.Instance.ParameterSavePucksTimerMode.Value = SaveStringTimerMode;

            SaveScoreTimerMode = ScoreController.Instance.Score;
            GUIWrapper.Instance.ParameterSaveScoreTimerMode.Value = SaveScoreTimerMode;
        }
        else if (mode == GameMode.BlitzMode) {
            TimeInBlitzMode = PuckController.Instance.blitzTimer;
            GUIWrapper.Instance.ParameterTimerBlitzMode.Value = TimeInBlitzMode;

            SaveStringBlitzMode = FindPucks();
            GUIWrapper.Instance.ParameterSavePucksBlitzMode.Value = SaveStringBlitzMode;

            SaveScoreBlitzMode = ScoreController.Instance.Score;
            GUIWrapper.Instance.ParameterSaveScoreBlitzMode.Value = SaveScoreBlitzMode;
        }
        else if (mode == GameMode.LimitMoveMode) {
            SaveStringLimitMoveMode = FindPucks();
            CountInLimitMoveMode = PuckController.Instance.limitCountOfMoves;
            GUIWrapper.Instance.ParameterCountInLimitMoveMode.Value = CountInLimitMoveMode;
            GUIWrapper.Instance.ParameterSavePucksLimitMoveMode.Value = SaveStringLimitMoveMode;

            SaveScoreLimitMoveMode = ScoreController.Instance.Score;
            GUIWrapper.Instance.ParameterSaveScoreLimitMoveMode.Value = SaveScoreLimitMoveMode;
        }
    }

    /// <summary>
    /// Sets the ad counters for undo, nudge and shuffle to 4 and their share flags to false, drops
    /// the stored normal-mode board from both PlayerPrefs and its parameter, then writes a marker
    /// under KEY_FIRST_GAME_AFTER_UPDATE.
    /// </summary>
    private void SetFinishForFirstGameInNextUpdate() {
        GUIWrapper.Instance.ParameterGameplayWatchAdsForUndo.Value = 4;
        GUIWrapper.Instance.ParameterGameplayShareForUndo.Value = false;

        GUIWrapper.Instance.ParameterGameplayWatchAdsForNudge.Value = 4;
        GUIWrapper.Instance.ParameterGameplayShareForNudge.Value = false;

        GUIWrapper.Instance.ParameterGameplayWatchAdsForShuffle.Value = 4;
        GUIWrapper.Instance.ParameterGameplayShareForShuffle.Value = false;

        PlayerPrefs.DeleteKey("Parameter.Gameplay.SavePucks");
        GUIWrapper.Instance.ParameterSavePucks.Value = string.Empty;

        PlayerPrefs.SetString(KEY_FIRST_GAME_AFTER_UPDATE, "Update_3");
    }

    /// <summary>
    /// Returns early, leaving WasLoadFromSave and the pucks untouched, when the chosen puck string
    /// is null or empty. Otherwise the mode's score, and its timer or move count where it has one,
    /// are read back before the pucks are rebuilt.
    /// </summary>
    public void Load(GameMode mode, bool isUndoLoading) {
        string data = string.Empty;
        if (mode == GameMode.NormalMode) {
            if (!isUndoLoading) {
                SaveString = GUIWrapper.Instance.ParameterSavePucks.ValueAsString;
                if (SaveString == null || SaveString == string.Empty) {
                    return;
                }
                data = SaveString;
            }
            else {
                // Undo takes its board from the PlayerPrefs snapshot taken by Saving, not from the
                // regular save string, while the score below still comes from the regular score
                // parameter.
                SaveStringUndo = PlayerPrefs.GetString(KEY_SAVE_STRING_UNDO);
                if (SaveStringUndo == null || SaveStringUndo == string.Empty) {
                    return;
                }
                data = SaveStringUndo;
                // isUndoLoading is true on this branch, so false is stored: once loaded, the
                // snapshot is reported as no longer ready.
                PlayerPrefs.SetString(KEY_IS_UNDO_READY, Lib.SerializeToString(!isUndoLoading));
            }

            SaveScore = GUIWrapper.Instance.ParameterSaveScore.ValueAsInteger;

            SpawnCount = PlayerPrefs.GetInt(COUNT_SPAWN_KEY);
            timeSpawn = Lib.DeserializeString<float[]>(PlayerPrefs.GetString(MASS_TIME));
        }
        else if (mode == GameMode.TimeGenerationMode) {
            SaveStringTimeGeneratingMode = GUIWrapper.Instance.ParameterSavePucksTimeGeneratingMode.ValueAsString;
            if (SaveStringTimeGeneratingMode == null || SaveStringTimeGeneratingMode == string.Empty) {
                return;
            }
            data = SaveStringTimeGeneratingMode;

            SaveScoreTimeGeneratingMode = GUIWrapper.Instance.ParameterSaveScoreTimeGeneratingMode.ValueAsInteger;
        }
        else if (mode == GameMode.TimerMode) {
            SaveStringTimerMode = GUIWrapper.Instance.ParameterSavePucksTimerMode.ValueAsString;
            if (SaveStringTimerMode == null || SaveStringTimerMode == string.Empty) {
                return;
            }
            data = SaveStringTimerMode;
            PuckController.Instance.mTimer = GUIWrapper.Instance.ParameterTimerInTimerMode.ValueAsFloat;

            SaveScoreTimerMode = GUIWrapper.Instance.ParameterSaveScoreTimerMode.ValueAsInteger;
        }
        else if (mode == GameMode.BlitzMode) {
            SaveStringBlitzMode = GUIWrapper.Instance.ParameterSavePucksBlitzMode.ValueAsString;
            if (SaveStringBlitzMode == null || SaveStringBlitzMode == string.Empty) {
                return;
            }
            data = SaveStringBlitzMode;
            PuckController.Instance.blitzTimer = GUIWrapper.Instance.ParameterTimerBlitzMode.ValueAsFloat;

            SaveScoreBlitzMode = GUIWrapper.Instance.ParameterSaveScoreBlitzMode.ValueAsInteger;
        }
        else if (mode == GameMode.LimitMoveMode) {
            SaveStringLimitMoveMode = GUIWrapper.Instance.ParameterSavePucksLimitMoveMode.ValueAsString;
            if (SaveStringLimitMoveMode == null || SaveStringLimitMoveMode == string.Empty) {
                return;
            }
            data = SaveStringLimitMoveMode;
            PuckController.Instance.limitCountOfMoves = GUIWrapper.Instance.ParameterCountInLimitMoveMode.ValueAsInteger;

            SaveScoreLimitMoveMode = GUIWrapper.Instance.ParameterSaveScoreLimitMoveMode.ValueAsInteger;
        }

        WasLoadFromSave = true;

        // The generator's timer is cancelled before the pucks are rebuilt, and LoadPucks runs 0.5
        // seconds later through SavePauseController rather than at once.
        GeneratorPauseController.Instance.CancelInvokeTimer(GamePlayObjectsGenerator.Instance.gameObject);
        Pux = Lib.DeserializeString<List<PuckInfoForSave>>(data);

        SavePauseController.Instance.InvokeTimer(gameObject, LoadPucks, 0.5f);
    }

    /// <summary>
    /// Clears session stats before the save is reset, runs LevelGenerator.Init again after
    /// ResetSave has already run it, and finally unpauses Timer.
    /// </summary>
    public void RestartAndResetSave(GameMode mode) {
        StatsController.Instance.CleanValuesForSession();

        ResetSave(mode);

        LevelGenerator.Instance.Init();

        Timer.Instance.SetPause(false);
    }

    public void ResetSave(GameMode mode) {
        if (mode == GameMode.NormalMode) {
            // Analytics read ParameterSaveScore before it is zeroed a few lines below; moving that
            // reset above these calls would report 0.
            AnaliticsController.Instance.EventPercentOfBlockedPhantomPux();
            AnaliticsController.Instance.SetCurrentScoreInCurrentGameSession(GUIWrapper.Instance.ParameterSaveScore.ValueAsInteger);
            AnaliticsController.Instance.SetCurrentCrownCount();
            PlayerPrefs.SetString("BoolS", string.Empty);
            IsUndoSaveEmpty = true;
            IsUndoResetSave = true;
            GUIWrapper.Instance.ParameterSavePucks.Value = string.Empty;
            GUIWrapper.Instance.ParameterSaveScore.Value = 0;

            PlayerPrefs.SetInt(COUNT_SPAWN_KEY, 0);
            PlayerPrefs.SetString(MASS_TIME, string.Empty);
            // Normal mode also forgets the undo state, the stored spawn count and times, and the
            // live spawn list.
            GamePlayObjectsGenerator.Instance.Spawns.Clear();
        }
        else if (mode == GameMode.TimerMode) {
            GUIWrapper.Instance.ParameterSavePucksTimerMode.Value = string.Empty;
            GUIWrapper.Instance.ParameterSaveScoreTimerMode.Value = 0;
        }
        else if (mode == GameMode.BlitzMode) {
            GUIWrapper.Instance.ParameterSavePucksBlitzMode.Value = string.Empty;
            GUIWrapper.Instance.ParameterSaveScoreBlitzMode.Value = 0;
        }
        else if (mode == GameMode.LimitMoveMode) {
            GUIWrapper.Instance.ParameterSavePucksLimitMoveMode.Value = string.Empty;
            GUIWrapper.Instance.ParameterSaveScoreLimitMoveMode.Value = 0;
        }
        else if (mode == GameMode.TimeGenerationMode) {
            GUIWrapper.Instance.ParameterSavePucksTimeGeneratingMode.Value = string.Empty;
            GUIWrapper.Instance.ParameterSaveScoreTimeGeneratingMode.Value = 0;
        }

        // The live score is zeroed one second later, not here; ResetScore does it only while
        // mIsGameReset is still set, then clears the flag.
        mIsGameReset = true;
        Invoke("ResetScore", 1);

        PoolManagerCombo.Instance.DisablleAll();
        PoolManagerPuck.Instance.DisablleAll();

        ScoreController.Instance.PlayerBeatBestScore = false;

        // Cancels the timer on the same controller that Load uses to schedule LoadPucks.
        SavePauseController.Instance.CancelInvokeTimer();

        GUIWrapper.Instance.ParameterCountOfChance.Value = 0;

        LevelGenerator.Instance.Init();
    }

    public void ResetScore() {
        if (mIsGameReset) {
            GUIWrapper.Instance.ParameterScore.Value = 0;
            mIsGameReset = false;
        }
    }

    /// <summary>
    /// Gathers every PuckGeneric under the puck pool, skips those in FinalMerge or Destroing state
    /// and phantoms, replaces Pux with the rest and returns Pux serialized by Lib. An empty board
    /// still yields the serialized form of an empty list.
    /// </summary>
    private string FindPucks() {
        Pux = new List<PuckInfoForSave>();

        PuckGeneric[] pux = PoolManagerPuck.Instance.SelfTransform.GetComponentsInChildren<PuckGeneric>();
        for (int i = 0; i < pux.Length; i++) {

            if (pux[i].State != PuckState.FinalMerge && pux[i].State != PuckState.Destroing && !pux[i].IsPhantomState) {
                Pux.Add(new PuckInfoForSave(pux[i].Score, pux[i].SelfTransform.position, pux[i].CurrentVelocity));
            }
        }

        return Lib.SerializeToString(Pux);
    }

    /// <summary>
    /// Deactivates every puck under the pool, regenerates one puck per Pux entry, then sets the
    /// score for whichever mode PuckController holds when the timer fires.
    /// </summary>
    private void LoadPucks() {
        PuckGeneric[] pux = PoolManagerPuck.Instance.SelfTransform.GetComponentsInChildren<PuckGeneric>();
        for (int j = 0; j < pux.Length; j++) {
            pux[j].gameObject.SetActive(false);
        }

        for (int i = 0; i < Pux.Count; i++) {
            GamePlayObjectsGenerator.Instance.GeneratePuck(Pux[i].Score, Pux[i].Position, Pux[i].Velocity, true);
        }

        GameMode localGameModel = PuckController.Instance.GameMode;

        if (localGameModel == GameMode.NormalMode) {
            ScoreController.Instance.SetScore(SaveScore);
        }
        if (localGameModel == GameMode.BlitzMode) {
            ScoreController.Instance.SetScore(SaveScoreBlitzMode);
        }
        if (localGameModel == GameMode.TimerMode) {
            ScoreController.Instance.SetScore(SaveScoreTimerMode);
        }
        if (localGameModel == GameMode.LimitMoveMode) {
            ScoreController.Instance.SetScore(SaveScoreLimitMoveMode);
        }
        if (localGameModel == GameMode.TimeGenerationMode) {
            ScoreController.Instance.SetScore(SaveScoreTimeGeneratingMode);
        }

        GameObject GamePlayObjectsGeneratorGO = GamePlayObjectsGenerator.Instance.gameObject;
        // With 12 or more pucks, a stored true undo-ready flag stops the pucks and calls Loosing,
        // and a stored false lets them move; a missing flag changes nothing. With fewer pucks, a
        // spawn is added only if pucks can move.
        if (PuckController.Instance.PucksCount >= 12f) {
            string data = PlayerPrefs.GetString(KEY_IS_UNDO_READY);
            if (data != null && data != string.Empty) {
                bool isCanUndo = Lib.DeserializeString<bool>(data);
                PuckController.Instance.IsPuckCanMoving = !isCanUndo;

                if (isCanUndo) {
                    PuckController.Instance.Loosing();
                    return;
                }
            }
        }
        else {
            if (PuckController.Instance.IsPuckCanMoving) {
                PuckController.Instance.AddSpawnForGeneration();
            }
        }
    }

    #region MonoBehaviour
    void Awake() {
        Instance = this;
    }

    /// <summary>
    /// Runs on both pause and resume, since state is never read; true is stored under
    /// KEY_IS_PUX_CAN_MOVING only when the puck count is above Lib.ONE and below 12 and the score
    /// is positive.
    /// </summary>
    public void OnApplicationPause(bool state) {
        if (PuckController.Instance.PucksCount < 12f && PuckController.Instance.PucksCount > Lib.ONE
            && GUIWrapper.Instance.ParameterScore.ValueAsInteger > 0) {

            PlayerPrefs.SetString(KEY_IS_PUX_CAN_MOVING, Lib.SerializeToString(true));
        }
    }

    #endregion
}
