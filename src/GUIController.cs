/*
 * Acts as the single UI hub: Awake publishes the instance, and button handlers and other
 * controllers call its methods to start, pause, resume, lose and restart play through Timer,
 * LevelGenerator, the main camera depth and GUIWrapper commands and parameters. The session count,
 * the feedback flag and the undo-offer flag are kept in PlayerPrefs as strings written with
 * Lib.SerializeToString and read back with Lib.DeserializeString. RewardType must be set before
 * the reward handlers run, because it decides whether the undo, nudge or shuffle connection
 * controller is updated. On a loss, the score's percentage of the best score picks the phrase
 * shown.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class GUIController : MimelixMonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so a later Awake on another instance replaces it.
    /// </summary>
    public static GUIController Instance;

    /// <summary>
    /// Searches the scene on every read, so it returns null when no LoadWindowController exists;
    /// assigned values are discarded.
    /// </summary>
    public LoadWindowController LoadWindowControll
    {
        get { return FindObjectOfType<LoadWindowController>(); }
        set { }
    }

    /// <summary>
    /// Shown by SetPhrase when the score reaches at least the best score, or when AllPhrases is
    /// empty.
    /// </summary>
    public string PhraseNewRecord = "NEW                                                                          RECORD";

    /// <summary>
    /// PlayerPrefs key for GameSessionCount; RestartGame writes it and StartGame reads it.
    /// </summary>
    private const string KEY_GAME_SESSION_COUNTER_FOR_SHARING = "KEY_GAME_SESSION_COUNTER_FOR_SHARING";
    /// <summary>
    /// PlayerPrefs key for DoesFeedbackSuccess; SetSuccessFeedback writes it and ButtonPlay reads
    /// it.
    /// </summary>
    private const string KEY_DOES_FEEDBACK_SUCCESS = "KEY_DOES_FEEDBACK_SUCCESS";
    /// <summary>
    /// While true, ButtonPlay and HideTutorial treat the next play as a first game; SetPauseOff
    /// then clears the best score and the second-game flag and sets this back to false, so the
    /// reset happens once.
    /// </summary>
    public bool ResetFirstGame;
    public bool ResetLives;
    public bool ResetVictims;
    [HideInInspector] public bool IsPauseActive;
    /// <summary>
    /// When true, ClosingLoadCloud leaves the game paused instead of resuming.
    /// </summary>
    [HideInInspector] public bool WasPauseBeforeCloudWindowAppear;
    /// <summary>
    /// Loaded by StartGame and incremented by RestartGame; ButtonPlay offers the feedback dialog
    /// once it reaches 5.
    /// </summary>
    [HideInInspector] public int GameSessionCount;
    [HideInInspector] public bool DoesFeedbackSuccess;

    /// <summary>
    /// Cache behind ShowUndoBeforeLoseGame; it starts true, and that value is stored the first time
    /// the property is read with no saved value.
    /// </summary>
    private bool _undoBeforeLoseGame = true;
    /// <summary>
    /// Selects which of the undo, nudge or shuffle flows the reward handlers act on; any other
    /// value logs an error, except in SharingEvent, which does nothing.
    /// </summary>
    [HideInInspector] public ButtonsRewardType RewardType;
    /// <summary>
    /// SetPhrase scans these in array order and uses the first whose PercentOfScore exceeds the
    /// score's percentage, so the order decides which phrase appears.
    /// </summary>
    public PhrasesForLoose[] AllPhrases;
    [HideInInspector] public bool IsReturnedFromGame;

    private TemplateMarket mTemplateMerket;

    //Initializations
    public void Init()
    {
        // Initialisation only restores the stored session count.
        StartGame();
    }

    //Start game
    public void StartGame()
    {
        // When the key is missing, this yields an empty string, so the branch is skipped and
        // GameSessionCount keeps its current value, 0 on a fresh instance.
        string storedCount = PlayerPrefs.GetString(KEY_GAME_SESSION_COUNTER_FOR_SHARING);
        if (storedCount != null && storedCount != String.Empty)
        {
            this.GameSessionCount = Lib.DeserializeString<int>(storedCount);
        }
    }


    //Restart game
    public void RestartGame()
    {
        // Increments before saving, so the stored count includes this restart; for example, a
        // stored 4 becomes 5, which meets ButtonPlay's feedback threshold.
        GameSessionCount++;
        PlayerPrefs.SetString(KEY_GAME_SESSION_COUNTER_FOR_SHARING, Lib.SerializeToString(GameSessionCount));
        // The setter also persists true, so the undo offer is re-enabled for the new game.
        ShowUndoBeforeLoseGame = true;
        Save2Controller.Instance.RestartAndResetSave();
        Timer.Instance.SetPause(false);
    }

    public void ResetGame()
    {
        // Only re-enables the undo offer; no level or save state is touched.
        ShowUndoBeforeLoseGame = true;
    }

    //Save game
    public void SaveGame()
    {
        Save2Controller.Instance.Saving();
    }

    //Activate new score
    public void SetScore(int score)
    {
        // The score display is updated only if its parameter exists, but the weekly stats always
        // receive the score.
        if (GUIWrapper.Instance.ParameterScore != null)
            GUIWrapper.Instance.ParameterScore.Value = score;

        StatsController.Instance.AddScoreForWeek(score);

        // Each mode keeps its own best score, replaced only by a strictly higher score; for
        // example, a TimerMode best of 120 and a score of 150 gives 150, and other modes' bests
        // stay unchanged. A mode not listed updates no best score.
        switch (PuckController.Instance.GameMode)
        {
            case GameMode.NormalMode:
            {
                if (GUIWrapper.Instance.ParameterBestScore.ValueAsInteger < score)
                    GUIWrapper.Instance.ParameterBestScore.Value = score;
                break;
            }
            case GameMode.TimerMode:
            {
                if (GUIWrapper.Instance.ParameterBestScoreTimerMode.ValueAsInteger < score)
                    GUIWrapper.Instance.ParameterBestScoreTimerMode.Value = score;
                break;
            }
            case GameMode.BlitzMode:
            {
                if (GUIWrapper.Instance.ParameterBestScoreBlitzMode.ValueAsInteger < score)
                    GUIWrapper.Instance.ParameterBestScoreBlitzMode.Value = score;
                break;
            }
            case GameMode.LimitMoveMode:
            {
                if (GUIWrapper.Instance.ParameterBestScoreLimitMoveMode.ValueAsInteger < score)
                    GUIWrapper.Instance.ParameterBestScoreLimitMoveMode.Value = score;
                break;
            }

            case GameMode.TimeGenerationMode:
            {
                if (GUIWrapper.Instance.ParameterBestScoreTimeGeneratingMode.ValueAsInteger < score)
                    GUIWrapper.Instance.ParameterBestScoreTimeGeneratingMode.Value = score;
                break;
            }
        }
    }

    // Press button 'Play'
    public void ButtonPlay()
    {
        RunAnimators.Instance.OffAnimators();
        // A first game shows the tutorial; HideTutorial then starts NormalMode. Later plays resume
        // directly.
        if (!GUIWrapper.Instance.ParameterSecondGame.ValueAsBoolean || ResetFirstGame)
        {
            GUIWrapper.Instance.CommandShowFirstTutorial.Execute();
            
        }
        else
        {
            
            this.SetPauseOff();
            GUIWrapper.Instance.CommandMenuHudShow.Execute();
            AnaliticsController.Instance.PlaySession();
            // Only pucks on active objects are returned, since GetComponentsInChildren skips
            // inactive ones by default; each gets its animator enabled and plays the Appearance
            // state.
            var pucks = PoolManagerPuck.Instance.transform.GetComponentsInChildren<PuckGeneric>();
            for (var i = 0; i < pucks.Length; i++)
            {
                pucks[i].Animator.enabled = true;
                pucks[i].SelfAnimator.Play("Appearance");
            }

            // Reread on every Play, so a success saved by SetSuccessFeedback suppresses the dialog
            // in later runs.
            var doesSuccess = PlayerPrefs.GetString(KEY_DOES_FEEDBACK_SUCCESS);
            if (doesSuccess != null && doesSuccess != String.Empty)
            {
                DoesFeedbackSuccess = Lib.DeserializeString<bool>(doesSuccess);
            }

            // The dialog is considered from the fifth counted session onward and only until
            // feedback succeeds; ShowFeedbackDialog receives the connection result.
            if (GameSessionCount >= 5 && !DoesFeedbackSuccess)
            {
                Lib.CheckInternetConnection(this, ShowFeedbackDialog);
            }
        }
    }
    

    /// <summary>
    /// Shows the feedback dialog only when connected and the timer is not paused; offline does
    /// nothing.
    /// </summary>
    private void ShowFeedbackDialog(bool isConnect)
    {
        if (isConnect)
        {
            // If the game was paused again before this callback ran, the dialog is skipped so it
            // does not cover the pause screen.
            if (Timer.Instance.Pause)
            {
                return;
            }

            GUIWrapper.Instance.CommandDialogFeedbackShow.Execute();
        }
        else
        {

        }
    }

    public void ButtonPauseHome()
    {
    }

    public void ClosingLoadCloud()
    {
        // Keeps the pause that existed before the cloud window opened; otherwise play resumes.
        if (WasPauseBeforeCloudWindowAppear)
        {
            return;
        }

        SetPauseOff();
    }

    // Press button 'Play' on Tutorial
    public void HideTutorial()
    {
        // Uses the same first-game test as ButtonPlay, so the tutorial's Play button starts a game
        // only on the first run and just hides the dialog after that.
        if (!GUIWrapper.Instance.ParameterSecondGame.ValueAsBoolean || ResetFirstGame)
        {
            GUIWrapper.Instance.CommandDialogHide.Execute();
            this.PlayMode(GameMode.NormalMode);
            this.SetPauseOff();
            GUIWrapper.Instance.CommandMenuHudShow.Execute();
            AnaliticsController.Instance.PlaySession();
            // Must follow SetPauseOff: with ResetFirstGame set, SetPauseOff clears this flag, and
            // writing true afterwards keeps later plays from showing the tutorial again.
            GUIWrapper.Instance.ParameterSecondGame.Value = true;
        }
        else
        {
            GUIWrapper.Instance.CommandDialogHide.Execute();
        }
    }

    public void SetSuccessFeedback()
    {
        DoesFeedbackSuccess = true;
        // Persisted so ButtonPlay stops offering the feedback dialog in later sessions.
        PlayerPrefs.SetString(KEY_DOES_FEEDBACK_SUCCESS, Lib.SerializeToString(DoesFeedbackSuccess));
    }

    // Press button 'No Ads' on UndoWindow
    public void NoAds()
    {
        // Forwards to the ads button of the connection controller that matches RewardType.
        if (RewardType == ButtonsRewardType.UndoReward)
        {
            UndoInternetConnectionController.Instance.AdsButton.NoAds();
            return;
        }

        if (RewardType == ButtonsRewardType.NudgeReward)
        {
            NudgeInternetConnectionController.Instance.AdsButton.NoAds();
            return;
        }

        if (RewardType == ButtonsRewardType.ShuffleReward)
        {
            ShuffleInternetConnectionController.Instance.AdsButton.NoAds();
            return;
        }

        Debug.LogError("Error Appear");
    }

    // The 'Game' mode is being set up
    public void SetPauseOff()
    {
        // Resume is refused while any pause window's own object is active and the Play Games
        // activation object is active; activeSelf ignores parent activation.
        var pauseWindows = FindObjectsOfType<WindowPauseController>();
        for (var i = 0; i < pauseWindows.Length; i++)
        {
            if (pauseWindows[i].gameObject.activeSelf && PlayGamesServicesActivating.Instance.gameObject.activeSelf)
            {
                return;
            }
        }

        Timer.Instance.SetPause(false);
        this.IsPauseActive = false;
        // Gameplay camera depth and the phrase reset to "AWESOME!" are applied through delayed
        // timers with a delay of 1 rather than immediately.
        WithoutIgnoringPauseController.Instance.InvokeTimer(this, CameraMainMakeDepthForGameplay, 1);

        LevelGenerator.Instance.StartGame();
        OtherPauseController.Instance.InvokeTimer(this.gameObject, setAwesome, 1);

        // One-time first-game reset: clears the normal-mode best score and the second-game flag.
        if (ResetFirstGame)
        {
            GUIWrapper.Instance.ParameterBestScore.Value = 0;
            GUIWrapper.Instance.ParameterSecondGame.Value = false;
            ResetFirstGame = false;
        }
    }

    private void setAwesome()
    {
        // "AWESOME!" is the marker SetPhrase checks; only while it is present does a loss choose a
        // new phrase.
        GUIWrapper.Instance.ParameterLoosePhrase.Value = "AWESOME!";
    }

    public void PlayMode(GameMode mode)
    {
        // The mode is assigned before the level is initialised and the timer unpaused.
        PuckController.Instance.GameMode = mode;

        LevelGenerator.Instance.Init();
        Timer.Instance.SetPause(false);
    }

    //Set Pause
    public void SetPauseOn()
    {
        // Depth 0 for pause and loss screens; CameraMainMakeDepthForGameplay sets -2 for play.
        Camera.main.depth = 0;
        Timer.Instance.SetPause(true);
        this.IsPauseActive = true;

        // Pausing after a loss moves the status to Start instead of Pause.
        if (LevelGenerator.Instance.StatusGame == GameStatus.Loose)
            LevelGenerator.Instance.StatusGame = GameStatus.Start;
        else
            LevelGenerator.Instance.StatusGame = GameStatus.Pause;
    }
    

    public void ButtonAdsUndo()
    {
        // SetAdsUndo receives the connection result.
        Lib.CheckInternetConnection(this, SetAdsUndo);
    }

    public void ButtonShare()
    {
        Lib.CheckInternetConnection(this, SetShare);
    }

    public void ButtonBuyUndo()
    {
        // Uses InternetConnection.Instance rather than Lib.CheckInternetConnection; SetBuyUndo
        // receives the result.
        InternetConnection.Instance.CheckInternetConnection(this.SetBuyUndo);
    }
    [HideInInspector] public bool isWasStartedPurchasing;
    private bool IsSubscribeOnError;

    private void OnErrorConnection(object sender, ErrorEventArgs e)
    {
        UndoInternetConnectionController.Instance.SetEnableDescription();
        this.isWasStartedPurchasing = false;
        AnaliticsController.Instance.EventOfBoughtNoInternetConnection();
        Invoke("Hide", 1f);
    }

    private void Hide()
    {
        UndoInternetConnectionController.Instance.SetEnableDescription();
        if (!this.LoadWindowControll.IsStartToClose)
        {
            GUIWrapper.Instance.CommandDialogLoadPurchaseHide.Execute();
        }
    }

    /// <summary>
    /// When connected, runs the ads command; offline, it shows the no-connection description on the
    /// controller that matches RewardType and closes the load dialog.
    /// </summary>
    private void SetAdsUndo(bool isConnected)
    {
        if (isConnected)
        {
            GUIWrapper.Instance.CommandButtonAds.Execute();
        }
        else
        {
            if (this.RewardType == ButtonsRewardType.UndoReward)
            {
                UndoInternetConnectionController.Instance.SetEnableDescription();
            }
            else if (RewardType == ButtonsRewardType.NudgeReward)
            {
                NudgeInternetConnectionController.Instance.SetEnableDescription();
            }
            else if (RewardType == ButtonsRewardType.ShuffleReward)
            {
                ShuffleInternetConnectionController.Instance.SetEnableDescription();
            }
            else
            {
                Debug.LogError("Error Appear");
            }

            // Skips the hide command when the load window has already started closing.
            if (!this.LoadWindowControll.IsStartToClose)
            {
                GUIWrapper.Instance.CommandDialogLoadHide.Execute();
            }
        }
    }

    /// <summary>
    /// Same offline handling as SetAdsUndo, but the connected path runs the share command.
    /// </summary>
    private void SetShare(bool isConnected)
    {
        if (isConnected)
        {
            GUIWrapper.Instance.CommandButtonShare.Execute();
        }
        else
        {
            if (this.RewardType == ButtonsRewardType.UndoReward)
            {
                UndoInternetConnectionController.Instance.SetEnableDescription();
            }
            else if (RewardType == ButtonsRewardType.NudgeReward)
            {
                NudgeInternetConnectionController.Instance.SetEnableDescription();
            }
            else if (RewardType == ButtonsRewardType.ShuffleReward)
            {
                ShuffleInternetConnectionController.Instance.SetEnableDescription();
            }
            else
            {
                Debug.LogError("Error Appear");
            }

            if (!this.LoadWindowControll.IsStartToClose)
            {
                GUIWrapper.Instance.CommandDialogLoadHide.Execute();
            }
        }
    }

    /// <summary>
    /// Grants the reward after a share: it records the share for the current reward type, disables
    /// that type's share button, applies the undo, nudge or shuffle, and hides the undo dialog.
    /// </summary>
    public void SharingEvent()
    {
        if (RewardType == ButtonsRewardType.UndoReward)
        {
            GUIWrapper.Instance.ParameterGameplayShareForUndo.Value = true;
            UndoInternetConnectionController.Instance.ShareButton.DisableButton();
            // For UndoReward, SecondChance takes the ActiveUndo path and records the undo
            // analytics.
            this.SecondChance();
            GUIWrapper.Instance.CommandDialogUndoHide.Execute();
        }
        else if (RewardType == ButtonsRewardType.NudgeReward)
        {
            GUIWrapper.Instance.ParameterGameplayShareForNudge.Value = true;
            NudgeInternetConnectionController.Instance.ShareButton.DisableButton();
            this.SetPauseOff();
            ShakeController.Instance.Shake();
            GUIWrapper.Instance.CommandDialogUndoHide.Execute();
        }
        else if (RewardType == ButtonsRewardType.ShuffleReward)
        {
            GUIWrapper.Instance.ParameterGameplayShareForShuffle.Value = true;
            ShuffleInternetConnectionController.Instance.ShareButton.DisableButton();
            this.SetPauseOff();
            ShuffleController.Instance.ShufflePux();
            GUIWrapper.Instance.CommandDialogUndoHide.Execute();
        }
        else
        {

        }
    }

    /// <summary>
    /// Like SetAdsUndo, but the connected path runs the buy command and the offline path hides the
    /// purchase load dialog without checking IsStartToClose.
    /// </summary>
    public void SetBuyUndo(bool isConnected)
    {
        if (isConnected)
        {
            GUIWrapper.Instance.CommandButtonBuy.Execute();
        }
        else
        {
            if (this.RewardType == ButtonsRewardType.UndoReward)
            {
                UndoInternetConnectionController.Instance.SetEnableDescription();
            }
            else if (RewardType == ButtonsRewardType.NudgeReward)
            {
                NudgeInternetConnectionController.Instance.SetEnableDescription();
            }
            else if (RewardType == ButtonsRewardType.ShuffleReward)
            {
                ShuffleInternetConnectionController.Instance.SetEnableDescription();
            }
            else
            {
                Debug.LogError("Error Appear");
            }

            GUIWrapper.Instance.CommandDialogLoadPurchaseHide.Execute();
        }
    }

    public void LeaderboardShow()
    {
        GUIWrapper.Instance.CommandMarketLeaderboardShow.Execute();
    }

    public void PerkBounce()
    {
        PucksPerkController.Instance.CallBouncePerk();
    }

    public void PerkMultiply()
    {
        PucksPerkController.Instance.CallMultiplyPerk();
    }

    public void PerkDestroyer()
    {
        PucksPerkController.Instance.CallDestroyerPerk();
    }

    /// <summary>
    /// Reads PlayerPrefs on every get; when nothing is stored, it writes the cached value, so the
    /// first read seeds storage with true.
    /// </summary>
    public bool ShowUndoBeforeLoseGame
    {
        get
        {
            var storedValue = PlayerPrefs.GetString("undoBeforeLoseGame");
            if (storedValue != null && storedValue != string.Empty)
            {
                _undoBeforeLoseGame = Lib.DeserializeString<bool>(storedValue);
            }
            else
            {
                PlayerPrefs.SetString("undoBeforeLoseGame", Lib.SerializeToString(_undoBeforeLoseGame));
            }

            return _undoBeforeLoseGame;
        }
        set
        {
            PlayerPrefs.SetString("undoBeforeLoseGame", Lib.SerializeToString(value));
            _undoBeforeLoseGame = value;
        }
    }

    //Loose game
    public void LooseGame()
    {
        Timer.Instance.SetPause(true);
        // The loss phrase is chosen from the current score and the displayed best score before the
        // loss menus open.
        this.SetPhrase(GUIWrapper.Instance.ParameterScore.ValueAsInteger, GUIWrapper.Instance.ParameterBestScoreForDisplaying.ValueAsInteger);
        Camera.main.depth = 0;
        // With the undo offer enabled, the loss scores menu opens; otherwise the undo-close
        // command runs.
        if (ShowUndoBeforeLoseGame)
        {
            GUIWrapper.Instance.CommandMenuScoresLooseShow.Execute();
        }
        else
        {
            GUIWrapper.Instance.CommandCloseUndo.Execute();
        }

        BarController.Instance.SetBarCircles();
        Timer.Instance.SetPause(true);
    }

    //Show phrase for loose
    public void SetPhraseForLoose(string phrase)
    {
        GUIWrapper.Instance.ParameterLoosePhrase.Value = phrase;
    }

    //Choice of action on respawn
    public void SecondChance()
    {
        // Applies the chosen second chance: undo restores play through SecondChanceController,
        // while nudge and shuffle resume and then shake or shuffle the pucks.
        if (RewardType == ButtonsRewardType.UndoReward)
        {
            AnaliticsController.Instance.ResetTimeForLastUndo();
            AnaliticsController.Instance.UndoTimeAnalyzer.AddUndoEvent();
            ActiveUndo();
        }else  if (RewardType == ButtonsRewardType.NudgeReward)
        {
            this.SetPauseOff();
            ShakeController.Instance.Shake();
            GUIWrapper.Instance.CommandDialogUndoHide.Execute();
        }
        else if (RewardType == ButtonsRewardType.ShuffleReward)
        {
            this.SetPauseOff();
            ShuffleController.Instance.ShufflePux();
            GUIWrapper.Instance.CommandDialogUndoHide.Execute();
        }
        else
        {
            Debug.LogError("Error Appear");
        }
    }

    //Undo
    private void ActiveUndo()
    {
        this.CameraMainMakeDepthForGameplay();
        SecondChanceController.Instance.SecondChance(PuckController.Instance.GameMode);
        // Counts each undo granted by adding 1 to the chance counter.
        GUIWrapper.Instance.ParameterCountOfChance.Value = GUIWrapper.Instance.ParameterCountOfChance.ValueAsInteger + 1;
    }

    private void SetPhrase(int score, int bestScore)
    {
        // Acts only when the phrase is still "AWESOME!", so the first loss after a resume chooses
        // the phrase and later losses keep it until setAwesome runs again.
        if ((GUIWrapper.Instance.ParameterLoosePhrase.ValueAsString != "AWESOME!"))
        {
            return;
        }

        float scoreFloat = score;
        float bestScoreFloat = bestScore;

        // Score as a percentage of the best; for example, score 30 and best 120 give 1 / 1.2 * 30
        // = 25. With best 0 and score above 0, the result is infinity, which counts as a new
        // record; with both 0 it is NaN, which matches no branch.
        var division = 1 / (bestScoreFloat / 100) * scoreFloat;

        if (division >= 100 || AllPhrases.Length < 1)
        {
            SetPhraseForLoose(PhraseNewRecord);
            return;
        }

        // With thresholds 20, 50 and 80, a value of 25 picks the second phrase. A value from 80 up
        // to 100 matches none, and the phrase stays "AWESOME!".
        for (var i = 0; i < AllPhrases.Length; i++)
        {
            if (division < AllPhrases[i].PercentOfScore)
            {
                SetPhraseForLoose(AllPhrases[i].Phrase);
                return;
            }
        }
    }

    private void CameraMainMakeDepthForGameplay()
    {
        // Depth -2 is below the pause depth of 0 used by SetPauseOn and LooseGame.
        Camera.main.depth = -2;
    }

    void Awake()
    {
        // Runs before Start on this object, so Instance is set before Start methods on scene
        // objects use it.
        GUIController.Instance = this;
    }
}

/// <summary>
/// Serializable so AllPhrases entries can be edited in the Inspector; Range limits PercentOfScore
/// to 0 through 100 there.
/// </summary>
[System.Serializable]
public class PhrasesForLoose
{
    [Range(0, 100)] public int PercentOfScore;
    public string Phrase;
}
