/*
 * Runs the puck shuffle. ShufflePux blocks the screen and input and plays the "show" animation.
 * SecondRun turns each active non-phantom puck into a dummy sprite, disables the real pucks and
 * generates hidden new pucks with the same scores. The dummies fly one by one to this object's
 * transform, then to the new pucks, while timer-driven polls wait for every dummy to leave each
 * stage. Finally "hide" plays and Deactivate restores input. mDummy, mNewPuxers and mIndex are
 * shared state across these timer callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Security;
using System.Collections.Generic;


public class ShuffleController : MimelixMonoBehaviour
{
    public static ShuffleController Instance;

    private Animator mAnimShuffle;
    public PuxDummy DummyPux;

    public bool IsShuffle;
    /// <summary>
    /// DelayUnhidePux spaces first-stage launches and DelayHidePux second-stage ones.
    /// DelayShuffleProcess and DelayHideShuffle, each plus 0.05 s, are the poll intervals.
    /// TimeUnblockScreen runs from the "hide" trigger to Deactivate.
    /// </summary>
    public float DelayHidePux = 0.2f;
    public float DelayUnhidePux = 0.1f;
    public GameObject BlockScreen;
    public float TimeUnblockScreen = 0.8f;
    public float DelayHideShuffle = 0.1f;
    public float DelayShuffleProcess = 2f;

    private List<PuxDummy> mDummy;
    private List<PuckGeneric> mNewPuxers;
    /// <summary>
    /// Index of the next dummy to launch, shared by both flight stages.
    /// </summary>
    private sbyte mIndex;

    private float mStartScalePux = 0.578f;

    private void Init()
    {
        mDummy = null;
        mNewPuxers = null;
        mIndex = 0;
    }

    private void Awake()
    {
        Instance = this;
        mAnimShuffle = GetComponent<Animator>();
    }

    /// <summary>
    /// Draws a random value from Lib for 0 to list.Count - 1 and redraws recursively while list
    /// already contains it. i is only passed along.
    /// </summary>
    private int GetFromList(List<int> list, int i)
    {
        int RndInt = Lib.GetRandomCount(this, 0, list.Count - 1);
        if (list.Contains(RndInt)) RndInt = GetFromList(list, i);
        return RndInt;
    }

    public void ShufflePux()
    {
        // A second shuffle is refused while one runs or a nudge is active.
        if (IsShuffle || NudgeController.Instance.IsNudge)
        {
            Debug.LogError("Shuffle is on!");
            return;
        }
        IsShuffle = true;
        BlockScreen.SetActive(true);
        InputController.IsWork = false;
        // Clears the lists and index left from any previous run.
        Init();
        mAnimShuffle.SetTrigger("show");
    }

    public void FirstRun()
    {
    }

    public void SecondRun()
    {
        // Unity's default GetComponentsInChildren skips inactive objects, so only live pucks are
        // collected.
        PuckGeneric[] Pux = PoolManagerPuck.Instance.SelfTransform.GetComponentsInChildren<PuckGeneric>();
        List<PuckInfoForSave> allPux = new List<PuckInfoForSave>();

        //--- CREATE LIST

        for (int i = 0; i < Pux.Length; i++) if (!Pux[i].IsPhantomState) allPux.Add(new PuckInfoForSave(Pux[i]));
        // allPux holds each puck's position and score before anything is disabled.
        mDummy = new List<PuxDummy>();

        //--- CREATE DUMMY

        for (int i = 0; i < allPux.Count; i++)
        {
            PuxDummy myPux = Instantiate(DummyPux);
            // Takes the puck's x and y but keeps the dummy prefab's own z.
            myPux.transform.position = new Vector3(allPux[i].Position.x, allPux[i].Position.y, myPux.transform.position.z);
            myPux.MySprite.sprite = PuckController.Instance.GetSpriteByScore(allPux[i].Score);
            myPux.transform.parent = transform;
            mDummy.Add(myPux);
        }

        //--- CLEAR FIELD

        for (int i = 0; i < Pux.Length; i++)
        {
            if (!Pux[i].IsPhantomState)
            {
                // Phantom pucks are left active on the field.
                Pux[i].SetActive(false);
            }
        }

        //--- GENERTAE NEW

        GamePlayObjectsGenerator.Instance.FreePositionOnStart();

        // Index-aligned with allPux and mDummy, so dummy i flies to new puck i with the same
        // score.
        mNewPuxers = new List<PuckGeneric>();

        for (int i = 0; i < allPux.Count; i++)
        {
            PuckGeneric tempPux = GamePlayObjectsGenerator.Instance.ShuffleGeneratePuck(allPux[i].Score);
            tempPux.MySprite.enabled = false;

            mNewPuxers.Add(tempPux);
        }

        //--- FIRST FLIGHT

        FlyOnFirstsPositions();
        // The flights chain themselves on timers while the check polls for their end.
        CheckBehaviourDummyFirstPosition();
    }

    private void FlyOnFirstsPositions()
    {
        // With 3 dummies and DelayUnhidePux 0.1, launches follow at 0, 0.1 and 0.2 s, and the
        // chain stops once mIndex equals mDummy.Count.
        if (mIndex != mDummy.Count)
        {
            mDummy[mIndex].Fly(mDummy[mIndex].transform, transform, mNewPuxers[mIndex]);

            mIndex++;
            OtherPauseController.Instance.InvokeTimer(gameObject, FlyOnFirstsPositions, DelayUnhidePux);
        }
    }

    private void CheckBehaviourDummyFirstPosition()
    {
        for (int i = 0; i < mDummy.Count; i++)
        {
            // While any dummy still reports Left, checks again after 2.05 s by default.
            if (mDummy[i].IsReady == PositionDummy.Left)
            {
                OtherPauseController.Instance.InvokeTimer(gameObject, CheckBehaviourDummyFirstPosition, DelayShuffleProcess + 0.05f);
                return;
            }
        }

        // The index restarts at 0 so the second stage walks the same dummies.
        mIndex = 0;
        FlyOnSecondPositions();
        CheckBehaviourDummySecondPosition();
    }

    private void FlyOnSecondPositions()
    {
        if (mIndex != mDummy.Count)
        {
            mDummy[mIndex].Fly(mDummy[mIndex].transform, mNewPuxers[mIndex].transform, mNewPuxers[mIndex]);

            mIndex++;
            OtherPauseController.Instance.InvokeTimer(gameObject, FlyOnSecondPositions, DelayHidePux);
        }
    }

    private void CheckBehaviourDummySecondPosition()
    {
        for (int i = 0; i < mDummy.Count; i++)
        {
            // Waits while any dummy is still at SecondPosition, polling every 0.15 s by default.
            if (mDummy[i].IsReady == PositionDummy.SecondPosition)
            {
                OtherPauseController.Instance.InvokeTimer(gameObject, CheckBehaviourDummySecondPosition, DelayHideShuffle + 0.05f);
                return;
            }
        }
        // Deactivate runs 0.8 s by default after "hide" is triggered.
        OtherPauseController.Instance.InvokeTimer(gameObject, Deactivate, TimeUnblockScreen);
        mAnimShuffle.SetTrigger("hide");

    }

    private void Deactivate()
    {
        // Clearing the flag lets ShufflePux run again.
        IsShuffle = false;
        BlockScreen.SetActive(false);
        InputController.IsWork = true;
    }
}
