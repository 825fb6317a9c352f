/*
 * Drives the nudge sequence. PlayNudge shows the animation and blocks input, and the animation's
 * FirstRun event starts BorderScaler, schedules HideNudge after TimeShake and gathers the
 * PuxShaker of each puck under the pool. BorderScaler later calls RunNudge, which shakes the pucks
 * and, after mOffsetTime, the borders. HideNudge pushes the non-phantom pucks, plays "hide" and
 * unblocks input after TimeUnblock.
 */
using UnityEngine;
using System.Collections.Generic;

public class NudgeController : MonoBehaviour 
{
    public static NudgeController Instance;
    public GameObject BlockerScreen;
    public bool IsNudge;
    public float TimeShake = 2.0f;
    public float TimeUnblock = 1.0f;
    public float ForceNudge = 2.0F;
    public float ForceShakePuxes = 0.2F;

    public BorderScaler Scaler;

    private BorderShaker Borders;
    private Animator Anim;

    private List<PuxShaker> mPuxesForShuffle;
    private PuckGeneric[] mAllPuxForScene;

    private float mOffsetTime = 0.2f;
    private float mShakeTimeReduction = 0.3f;

    void Awake()
    {
        Borders = GetComponent<BorderShaker>();
        Anim = GetComponent<Animator>();
        Instance = this;
    }
    
    public void PlayNudge()
    {
        // Refuses to start while a nudge or shuffle is running, and only logs an error in that
        // case.
        if (IsNudge || ShuffleController.Instance.IsShuffle)
            Debug.LogError("Nudge is on!");
        else
        {
            Anim.SetTrigger("show");
            BlockerScreen.SetActive(true);
            InputController.IsWork = false;
            IsNudge = true;
        }
    }

    //Call from animation event
    public void SecondRun()
    {
    }

    //Call from animation event
    public void FirstRun()
    {
        // Starting the scaler before the list is filled works because RunNudge only comes from a
        // later FixedUpdate of the scaler.
        Scaler.StartChangeScale();
        OtherPauseController.Instance.InvokeTimer(gameObject, HideNudge, TimeShake);

        mAllPuxForScene = PoolManagerPuck.Instance.SelfTransform.GetComponentsInChildren<PuckGeneric>();
        mPuxesForShuffle = new List<PuxShaker>();

        for (int i = 0; i < mAllPuxForScene.Length; i++)
            mPuxesForShuffle.Add(mAllPuxForScene[i].GetComponent<PuxShaker>());
        
        for (int i = 0; i < mPuxesForShuffle.Count; i++)
            mPuxesForShuffle[i].PlayAnimationNudge();
    }

    public void RunNudge()
    {
        for (int i = 0; i < mPuxesForShuffle.Count; i++)
            mPuxesForShuffle[i].PlayShake(TimeShake - mShakeTimeReduction, ForceShakePuxes);

        OtherPauseController.Instance.InvokeTimer(gameObject, BordersShake, mOffsetTime);
    }

    private void BordersShake()
    {
        Borders.StartBordersShake(TimeShake - mShakeTimeReduction);
    }

    private void HideNudge()
    {
        for (int i = 0; i < mPuxesForShuffle.Count; i++)
        {
            // Indexes mAllPuxForScene with the count of mPuxesForShuffle; both have one entry per
            // puck because FirstRun adds one shaker for each puck.
            if( mAllPuxForScene[i].IsPhantomState == false)
                mAllPuxForScene[i].Shake(ForceNudge);
        }
        Anim.SetTrigger("hide");
        OtherPauseController.Instance.InvokeTimer(gameObject, OffBlockScreen, TimeUnblock);
    }

    private void OffBlockScreen()
    {
        BlockerScreen.SetActive(false);
        InputController.IsWork = true;
        IsNudge = false;
    }
}
