/*
 * Drives the disc side of a round: it resets per-mode counters, counts down the timer and blitz
 * clocks each physics step, counts moves, and decides when the round is lost. A shot calls
 * SetAbilityToMove(false), which uses up a move, raises OnPucksStartMove and queues a SpawnInvoke
 * whose callback is CheckCanMoving. CheckCanMoving either schedules a delayed Loosing when the
 * board has no room, or calls SetAbilityToMove(true) to time out bonus objects and generate a
 * disc. Each disc's stop event is routed to OnPuckStop, which raises OnPucksStopMove once no
 * active disc is still moving. Init has to run before play, because it attaches those handlers and
 * refills the counters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alvonor.Core;

public class PuckController: MimelixMonoBehaviour {
    #region Prorerty

    /// <summary>
    /// Raised from SetAbilityToMove(false) with null event args; Init attaches the analytics
    /// handler that disables events.
    /// </summary>
    public event EventHandler<EventArgs> OnPucksStartMove;
    /// <summary>
    /// Raised only from OnPuckStop, and only after the last moving disc has stopped.
    /// </summary>
    public event EventHandler<EventArgs> OnPucksStopMove;

    /// <summary>
    /// Cleared when the board is full or the moves run out; set again by Init or by Loosing when
    /// the mode can continue.
    /// </summary>
    public bool IsPuckCanMoving {
        get { return mIsPuckCanMoving; }
        set { mIsPuckCanMoving = value; }
    }

    /// <summary>Whether the board takes another piece: fewer pucks than MaxCountOfPucks and a free slot.</summary>
    private bool HasRoom {
        get { return PucksCount < MaxCountOfPucks && GamePlayObjectsGenerator.Instance.HasFreeSlot(); }
    }
    #endregion

    #region Instances
    private static PuckController instance;

    /// <summary>
    /// Falls back to a scene search when Awake has not set the field yet; returns null if the scene
    /// has no PuckController.
    /// </summary>
    public static PuckController Instance {
        get {
            if( instance == null ) {
                instance = FindObjectOfType( typeof( PuckController ) ) as PuckController;
            }

            return instance;
        }
    }
    #endregion

    #region Fields
    public GameMode GameMode;
    public float MinForse;
    public float MaxForse;
    public int CountOfAbsorption;
    public bool IsCrownPanelShow;

    /// <summary>
    /// A float compared with the int MaxCountOfPucks in HasRoom and FixedUpdate; Init sets it to
    /// zero.
    /// </summary>
    [HideInInspector]
    public float PucksCount;
    /// <summary>
    /// Moves left; SetAbilityToMove(false) takes one off in every mode, but only LimitMoveMode acts
    /// when it reaches zero.
    /// </summary>
    [HideInInspector]
    public int limitCountOfMoves;

    int STEP_COUNT = 12;
    private string minSec;
    private bool mIsPuckCanMoving;
    /// <summary>
    /// Shared scratch array, refilled from the pool's children by each method before use; without
    /// the true argument only active discs are found.
    /// </summary>
    private PuckGeneric[] pucks;

    /// <summary>
    /// The default of 300 shows as "5:00" in FixedUpdate's format.
    /// </summary>
    public float SecondsInTimerMode = 300f;
    public float SecondsForMoveOnBlitzMode = 5.0f;
    public float SecondToNextGeneratingInTimeGeneratingMode = 1.2f;
    public int LimitOnMoveMode = 25;
    #endregion

    #region Settings
    /// <summary>
    /// Delay in seconds of each SpawnInvoke queued after a shot.
    /// </summary>
    public float TimeToNextGeneretion = 3.0f;
    public int MaxCountOfPucks = 16;
    #endregion

    /// <summary>
    /// The score lookups take the first entry whose score is at least the given value, so array
    /// order decides which tier matches.
    /// </summary>
    public StepSprite[] MSprite = new StepSprite[ 4 ];

    [HideInInspector]
    public float mTimer = 20f;
    [HideInInspector]
    public float blitzTimer = 5.0f;

    public void SetPause() {
        // Only active discs receive the pause.
        pucks = PoolManagerPuck.Instance.transform.GetComponentsInChildren<PuckGeneric>();

        for( int i = 0; i < pucks.Length; i++ ) {
            pucks[ i ].SetPause();
        }
    }

    public void Init() {
        // Drops any timer still pending on this object, such as a delayed Loosing from the
        // previous round, before the counters are refilled.
        PucksPauseController.Instance.CancelInvokeTimer( gameObject );
        mTimer = SecondsInTimerMode;
        blitzTimer = SecondsForMoveOnBlitzMode;
        limitCountOfMoves = LimitOnMoveMode;
        PucksCount = 0;

        GUIWrapper.Instance.ParameterPucksLeft.Value = PucksCount;
        if( IsPuckCanMoving == false && PucksCount >= STEP_COUNT ) {
            return;
        }
        IsPuckCanMoving = true;

        // Passing true includes inactive pooled discs, so discs taken from the pool later already
        // report their stop. A handler from an earlier Init is taken off first, so each is added
        // once.
        pucks = PoolManagerPuck.Instance.transform.GetComponentsInChildren<PuckGeneric>( true );
        foreach( var c in pucks ) {
            c.OnPuckStop -= OnPuckStop;
            c.OnPuckStop += OnPuckStop;
        }

        // Each handler is removed and then added, so repeated Init calls leave exactly one
        // subscription per event.
        this.OnPucksStartMove -= AnaliticsController.Instance.AnaliticsTemplate.OnEventDisabled;
        this.OnPucksStopMove -= AnaliticsController.Instance.AnaliticsTemplate.OnEventEnabled;
        this.OnPucksStartMove += AnaliticsController.Instance.AnaliticsTemplate.OnEventDisabled;
        this.OnPucksStopMove += AnaliticsController.Instance.AnaliticsTemplate.OnEventEnabled;
    }

    /// <summary>
    /// Runs once per stopping disc and re-scans the active discs. With three discs in motion, the
    /// first two stop events return early and the third raises OnPucksStopMove.
    /// </summary>
    private void OnPuckStop( object sender, EventArgs e ) {
        pucks = PoolManagerPuck.Instance.transform.GetComponentsInChildren<PuckGeneric>();

        foreach( var o in pucks ) {
            if( o.IsPuckMoving ) {
                return;
            }
        }
        PuckStopMove();
    }

    /// <summary>
    /// Example: with thresholds 10, 20, 50 and 100, a value of 30 returns entry 2's color. A value
    /// above every threshold returns a default Color.
    /// </summary>
    public Color GetColorByScore( int value ) {
        for( int i = 0; i < MSprite.Length; i++ ) {
            if( MSprite[ i ].score >= value ) {
                return MSprite[ i ].color;
            }
        }
        return new Color();
    }

    /// <summary>
    /// Same search as GetColorByScore, but returns null when the value is above every threshold.
    /// </summary>
    public Sprite GetSpriteByScore( int value ) {
        for( int i = 0; i < MSprite.Length; i++ ) {
            if( MSprite[ i ].score >= value ) {
                return MSprite[ i ].sprite;
            }
        }
        return null;
    }

    public void PlusTimeInTimerMode( float time ) {
        mTimer += time;
    }

    public void PlusMovesInLimitMoveMode( int count ) {
        limitCountOfMoves += count;
    }

    /// <summary>
    /// Rebuilds the spawn queue from a save, with each entry 0.5 seconds later than saved; a saved
    /// 1.2 becomes 1.7. Every entry calls back CheckCanMoving.
    /// </summary>
    public void LoadSpawns( DataSaver save ) {
        if( GamePlayObjectsGenerator.Instance.Spawns != null ) {
            GamePlayObjectsGenerator.Instance.Spawns.Clear();
        } else {
            GamePlayObjectsGenerator.Instance.Spawns = new List<SpawnInvoke>();
        }

        if( save.SpawnInfo != null ) {
            for( int i = 0; i < save.SpawnInfo.Length; i++ ) {
                GamePlayObjectsGenerator.Instance.Spawns.Add( new SpawnInvoke( save.SpawnInfo[ i ].TimeToSpawn + 0.5f, CheckCanMoving ) );
            }
        }
    }

    /// <summary>
    /// Leaves an empty, non-null spawn list, which the Add and Count calls elsewhere rely on.
    /// </summary>
    public void ResetSpawns() {
        if( GamePlayObjectsGenerator.Instance.Spawns != null ) {
            GamePlayObjectsGenerator.Instance.Spawns.Clear();
        } else {
            GamePlayObjectsGenerator.Instance.Spawns = new List<SpawnInvoke>();
        }
    }

    /// <summary>
    /// false means a shot was taken; true means it is time to generate the next piece.
    /// </summary>
    public void SetAbilityToMove( bool state ) {
        if( !state ) {
            limitCountOfMoves--;

            if( GameMode == GameMode.LimitMoveMode && limitCountOfMoves <= 0 ) {
                IsPuckCanMoving = false;

                // Cancelling before scheduling keeps only one loss check pending on this object.
                PucksPauseController.Instance.CancelInvokeTimer( gameObject, Loosing );
                PucksPauseController.Instance.InvokeTimer( gameObject, Loosing, 3.3f );
            } else {

                blitzTimer = SecondsForMoveOnBlitzMode;
                PuckStartMove();
                GamePlayObjectsGenerator.Instance.SetSecondGenerqating();
                // After TimeToNextGeneretion seconds (3.0 by default) this spawn calls
                // CheckCanMoving, which continues the turn cycle.
                GamePlayObjectsGenerator.Instance.Spawns.Add( new SpawnInvoke( TimeToNextGeneretion, CheckCanMoving ) );
            }
        } else {
            // Each multiply or item object found under the pool is set to its destroying state
            // after 5 seconds.
            IGenerate[] multyes = PoolManagerPuck.Instance.SelfTransform.GetComponentsInChildren<IGenerate>();

            for( int i = 0; i < multyes.Length; i++ ) {
                if( multyes[ i ] is MultiplyGeneric ) {
                    MultiplyGeneric gen = multyes[ i ] as MultiplyGeneric;

                    PucksPauseController.Instance.InvokeTimer( gen.gameObject, gen.SetDestroyingState, 5f  );
                }
                if( multyes[ i ] is ItemGeneric ) {
                    ItemGeneric gen = multyes[ i ] as ItemGeneric;

                    PucksPauseController.Instance.InvokeTimer( gen.gameObject, gen.SetDestroyingState, 5f );
                }
            }

            // In TimeGenerationMode this path generates no disc.
            if( GameMode == GameMode.TimeGenerationMode ) {
                return;
            } else {
                CallGenerationPuck();
            }
        }
    }

    /// <summary>
    /// Queues the same spawn as a shot does, without using up a move or raising OnPucksStartMove.
    /// </summary>
    public void AddSpawnForGeneration() {
            GamePlayObjectsGenerator.Instance.Spawns.Add( new SpawnInvoke( TimeToNextGeneretion, CheckCanMoving ) );
        }

    /// <summary>
    /// Phantom state is cleared on the active discs before the generator is asked for a new disc.
    /// </summary>
    public void CallGenerationPuck() {
        pucks = PoolManagerPuck.Instance.transform.GetComponentsInChildren<PuckGeneric>();
        for( int i = 0; i < pucks.Length; i++ ) {
            if( pucks[ i ].IsPhantomState ) {
                pucks[ i ].ResetPhantomState();
            }
        }
        GamePlayObjectsGenerator.Instance.GeneratePuck();
    }

    public void SetCrownPanelIsHideStatus() {
        IsCrownPanelShow = false;
    }

    /// <summary>
    /// Unlike GetSpriteByScore, a score above every threshold falls back to the last entry, so
    /// MSprite must not be empty.
    /// </summary>
    public Sprite GetNewColorPuck( int score ) {
            for( int i = 0; i < MSprite.Length; i++ ) {
                if( score <= MSprite[ i ].score ) {
                    return MSprite[ i ].sprite;
                }
            }
            return MSprite[ MSprite.Length - 1 ].sprite;
        }

    public void ShakePux() {
    }

    /// <summary>
    /// Re-checks the loss condition after a delay. If the mode's resource is still available and
    /// the board has room (HasRoom), play resumes. Otherwise every pending timer and spawn is
    /// cleared before the loss screen is shown. BlitzMode and TimeGenerationMode have no recovery
    /// branch and always lose here.
    /// </summary>
    public void Loosing() {
        if( GameMode == GameMode.Full ) {
            if( HasRoom ) {
                IsPuckCanMoving = true;
                PucksPauseController.Instance.CancelInvokeTimer( gameObject );
                return;
            }
        } else if( GameMode == GameMode.LimitMoveMode ) {
            if( limitCountOfMoves > 0 && HasRoom ) {
                IsPuckCanMoving = true;
                return;
            }
        } else if( GameMode == GameMode.TimerMode ) {
            if( mTimer > 0 && HasRoom ) {
                IsPuckCanMoving = true;
                return;
            }
        }

        // The loss status is set before the timers and spawns are cleared and the loss screen is
        // shown.
        LevelGenerator.Instance.StatusGame = GameStatus.Loose;

        OtherPauseController.Instance.CancelInvokeTimer();
        PucksPauseController.Instance.CancelInvokeTimer( gameObject );
        GamePlayObjectsGenerator.Instance.Spawns.Clear();
        GeneratorPauseController.Instance.CancelInvokeTimer();
        EdgePauseController.Instance.CancelInvokeTimer();
        SavePauseController.Instance.CancelInvokeTimer();
        GUIController.Instance.LooseGame();
    }

    /// <summary>
    /// Spawn callback, and the time-generating mode's when no piece can be placed. A full board (no
    /// HasRoom) schedules a delayed loss check. During the first generation, nothing is spawned
    /// until the queued spawns run out.
    /// </summary>
    public void CheckCanMoving() {
        pucks = PoolManagerPuck.Instance.SelfTransform.GetComponentsInChildren<PuckGeneric>();

        if( !HasRoom ) {
            IsPuckCanMoving = false;
            PucksPauseController.Instance.CancelInvokeTimer( gameObject, Loosing );
            PucksPauseController.Instance.InvokeTimer( gameObject, Loosing, 3.3f );
        } else {
            if( GamePlayObjectsGenerator.Instance.IsFirstGenerating && GamePlayObjectsGenerator.Instance.Spawns.Count <= 0 ) {
                return;
            } else {
                SetAbilityToMove( true );
            }
        }
    }

    #region PrivateMethods
    /// <summary>
    /// The first instance survives scene loads; any later copy destroys its own GameObject.
    /// </summary>
    void Awake() {
        if( instance == null || instance == this ) {
            instance = this;
            DontDestroyOnLoad( this );
        } else {
            if( this != instance ) {
                Destroy( gameObject );
            }
        }
    }

    /// <summary>
    /// Skipped while the Timer is paused. Inside FixedUpdate, Time.deltaTime returns the fixed
    /// step, so the clocks count down in real seconds.
    /// </summary>
    void FixedUpdate() {
        if( Timer.Instance.Pause ) {
            return;
        }

        if( GameMode == GameMode.Full || GameMode == GameMode.TimeGenerationMode ) {
            GUIWrapper.Instance.ParameterBestScoreForDisplaying.Value = GUIWrapper.Instance.ParameterBestScore.ValueAsInteger;
            GUIWrapper.Instance.ParameterDebug.Value = string.Empty;
        } else if( GameMode == GameMode.TimerMode ) {
            GUIWrapper.Instance.ParameterBestScoreForDisplaying.Value = GUIWrapper.Instance.ParameterBestScoreTimerMode.ValueAsInteger;
                mTimer -= Time.deltaTime;
                // Example: an mTimer of 125.7 truncates to 125, which gives 2 minutes and 5
                // seconds, shown as "2:05".
                minSec = string.Format( "{0}:{1:00}", (int) mTimer / 60, (int) mTimer % 60 );
                GUIWrapper.Instance.ParameterDebug.Value = minSec;

                if( mTimer <= 0 ) {
                    Loosing();
                }
            }

            else if( GameMode == GameMode.BlitzMode ) {
                GUIWrapper.Instance.ParameterBestScoreForDisplaying.Value = GUIWrapper.Instance.ParameterBestScoreBlitzMode.ValueAsInteger; 
                blitzTimer -= Time.deltaTime;
                // Uses the same minutes:seconds format as TimerMode; the default 5 seconds shows
                // as "0:05".
                minSec = string.Format( "{0}:{1:00}", (int) blitzTimer / 60, (int) blitzTimer % 60 );
                GUIWrapper.Instance.ParameterDebug.Value = minSec;

                if( blitzTimer <= 0 ) {
                    Loosing();
                }
            }

            else if( GameMode == GameMode.LimitMoveMode ) {
                GUIWrapper.Instance.ParameterBestScoreForDisplaying.Value = GUIWrapper.Instance.ParameterBestScoreLimitMoveMode.ValueAsInteger;
                GUIWrapper.Instance.ParameterDebug.Value = limitCountOfMoves.ToString();
                if( limitCountOfMoves <= 0 ) {
                    PucksPauseController.Instance.InvokeTimer( gameObject, Loosing, 3.3f );
                }
            }

        // This block runs after the chain above, so in TimeGenerationMode it replaces the best
        // score set by the first branch. Clearing the flag stops the loss check from being
        // scheduled again on the next step.
        if( GameMode == GameMode.TimeGenerationMode ) {
            GUIWrapper.Instance.ParameterBestScoreForDisplaying.Value = GUIWrapper.Instance.ParameterBestScoreTimeGeneratingMode.ValueAsInteger;
            if( PucksCount >= MaxCountOfPucks && IsPuckCanMoving ) {
                IsPuckCanMoving = false;
                PucksPauseController.Instance.CancelInvokeTimer( gameObject, Loosing );
                PucksPauseController.Instance.InvokeTimer( gameObject, Loosing, 3.3f );
                XLog.OutError( "Loosing" );
            }
        }
    }

    /// <summary>
    /// Raised with null event args, so handlers must not read e.
    /// </summary>
    private void PuckStopMove() {
        if( OnPucksStopMove != null )
            OnPucksStopMove( this, null );
    }

    private void PuckStartMove() {
        if( OnPucksStartMove != null )
            OnPucksStartMove( this, null );
    }

    #endregion
}
