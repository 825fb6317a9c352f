/*
 * Holds the game status and the spawn-count lookups, and Init starts two self-rescheduling polls.
 * Init resets the status to Start and initializes the subsystems in a fixed order with the timer
 * paused. It then begins polling for Loose and Win, each delay taken from
 * Lib.RandomizeTimer(0.2f). StartGame stamps the session start time and handles a change of day
 * for the per-day session counter. Loose reports the session time and that count, then raises
 * OnLoose.
 */
using System;
using UnityEngine;

public class LevelGenerator : MimelixMonoBehaviour
{
    #region Methods

    public GameStatus StatusGame;

    public delegate void EventHandler();

    /// <summary>
    /// Loose invokes this directly, so at least one handler must be attached before Loose is
    /// called.
    /// </summary>
    public event EventHandler OnLoose;

    /// <summary>
    /// CheckStatusWin invokes this directly once the status is Win, so a handler must be attached
    /// by then.
    /// </summary>
    public event EventHandler OnWin;

    public static LevelGenerator Instance;

    public LevelGenerationData LevelsGenerationData;

    [HideInInspector]
    public int DayInYear = 0;

    [HideInInspector]
    public float TimeInGame = 0;

    private int SessionPerDay = 0;

    public void Init()
    {
        StatusGame = GameStatus.Start;
        PoolsInit.Instance.Init();
        EnvironmentGenerator.Instance.Init();
        Timer.Instance.SetPause(true);
        GamePlayObjectsGenerator.Instance.Init();
        PuckController.Instance.Init();
        PucksPerkController.Instance.Init();
        ScoreController.Instance.Init();
        CrownCoinsController.Instance.Init();
        InputController.Instance.Init();
        CheckStatusLoose();
        CheckStatusWinProccess();
    }

    public void RestartGame()
    {
        // Cancels the pending CheckStatusLoose and CheckStatusWin invokes first, so the polls that
        // Init starts do not run alongside the old ones.
        CancelInvoke();
        Init();
        StatusGame = GameStatus.Start;
    }

    public void StartGame()
    {
        // The first start time is kept until SentTimeInGame resets it to zero, so calling
        // StartGame again before a loss does not shorten the measured session.
        if (TimeInGame <= 0)
        {
            TimeInGame = Time.time;
        }

        DayInYear = GUIWrapper.Instance.ParameterCurrentDay.ValueAsInteger;
        // A stored day of zero or less means no day has been saved yet, so today's day of year
        // becomes the stored day.
        if (DayInYear <= 0)
        {
            DayInYear = DateTime.UtcNow.DayOfYear;
            GUIWrapper.Instance.ParameterCurrentDay.Value = DayInYear;
        }
        // A new day closes the previous day's count and becomes the stored day.
        if (DayInYear != DateTime.UtcNow.DayOfYear)
        {
            SendSessionPerDay();
            DayInYear = DateTime.UtcNow.DayOfYear;
            GUIWrapper.Instance.ParameterCurrentDay.Value = DayInYear;
        }
        
        StatusGame = GameStatus.Playing;
    }

    private void Awake()
    {
        Instance = this;
    }

    private LevelGenerationData GetLevelObjectData()
    {
        return LevelsGenerationData;
    }

    /// <summary>
    /// Returns 0 for null data, an empty hash or a hash that is not listed, and the first matching
    /// entry wins.
    /// </summary>
    private int GetPrefabsPoolCountByHash(string hash, LevelGenerationData levelData)
    {
        if (levelData == null)
        {
            return 0;
        }
        for (var i = 0; i < levelData.Objects.Length; i++)
        {
            if (levelData.Objects[i].Hash == hash && hash != string.Empty)
            {
                return levelData.Objects[i].CountPool;
            }
        }
        return 0;
    }

    private int GetPrefabsRandomCountByHash(string hash, LevelGenerationData levelData)
    {
        for (var i = 0; i < levelData.Objects.Length; i++)
        {
            if (levelData.Objects[i].Hash == hash)
            {
                var randomCountMin = levelData.Objects[i].CountMin;
                var randomCountMax = levelData.Objects[i].CountMax;
                // The integer Random.Range excludes its max, so the +1 makes CountMax reachable:
                // CountMin 2 and CountMax 4 give 2, 3 or 4.
                return UnityEngine.Random.Range(randomCountMin, randomCountMax + 1);
            }
        }
        return 0;
    }

    public int GetPrefabsPoolCount(string hash)
    {
        return GetPrefabsPoolCountByHash(hash, GetLevelObjectData());
    }

    public int GetPrefabsRandomCount(string hash)
    {
        return GetPrefabsRandomCountByHash(hash, GetLevelObjectData());
    }

    /// <summary>
    /// Reschedules itself by name until the status becomes Win or Loose; on Loose it logs an error
    /// and stops polling.
    /// </summary>
    private void CheckStatusLoose()
    {
        if (StatusGame == GameStatus.Win)
        {
            return;
        }
        if (StatusGame == GameStatus.Loose)
        {
            Debug.LogError("Loose");
            return;
        }
        else
        {
            Invoke("CheckStatusLoose", Lib.RandomizeTimer(0.2f));
            return;
        }
    }

    public void Loose()
    {
        SentTimeInGame();
        SendSessionPerDay();
        OnLoose();
        PlaySoundLoose();
    }

    private void SendSessionPerDay()
    {
        // On the same day the counter is incremented, and the more-than-two event is sent when it
        // reads 2 before the increment, which is the third loss of the day when counting starts at
        // 0. On a different day the old count is sent and reset to 0.
        if (DayInYear == DateTime.UtcNow.DayOfYear)
        {
            if (GUIWrapper.Instance.ParameterLooseSessionPerDay.ValueAsInteger == 2)
            {
                AnaliticsController.Instance.SendUserPlayMoreThanTwoSessionPerDay();
            }
            GUIWrapper.Instance.ParameterLooseSessionPerDay.Value = GUIWrapper.Instance.ParameterLooseSessionPerDay.ValueAsInteger + 1;
        }
        else
        {
            AnaliticsController.Instance.SendCountOfSeesionPerDay(GUIWrapper.Instance.ParameterLooseSessionPerDay.ValueAsInteger);
            GUIWrapper.Instance.ParameterLooseSessionPerDay.Value = 0;
        }
    }

    private void SentTimeInGame()
    {
        // Zero means no start was recorded or it was already reported, so nothing is sent;
        // clearing it afterwards lets the next StartGame record a fresh start.
        if (TimeInGame == 0)
        {
            return;
        }
        float timeOfSession = Time.time - TimeInGame;
        AnaliticsController.Instance.SendTimeOfSession(timeOfSession);
        TimeInGame = 0;
    }

    private void PlaySoundLoose()
    {
    }

    /// <summary>
    /// Unlike CheckStatusLoose, this keeps polling after a Loose. Only Win ends the loop, raising
    /// OnWin once per Init.
    /// </summary>
    private void CheckStatusWin()
    {
        if (StatusGame == GameStatus.Loose)
        {
            CheckStatusWinProccess();
        }
        else if (StatusGame == GameStatus.Win)
        {
            OnWin();
            PlayWinSound();
            return;
        }
        else
        {
            CheckStatusWinProccess();
            return;
        }
    }

    private void CheckStatusWinProccess()
    {
        Invoke("CheckStatusWin", Lib.RandomizeTimer(0.2f));
    }

    private void PlayWinSound()
    {
    }
    #endregion
}
