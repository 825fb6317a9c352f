/*
 * Replays an intro sequence each time the object is enabled. Restart hides and zero-scales every
 * animated object except "Pux_Play" and releases all ResetPos pins. Run then reveals the objects
 * one by one every Delay seconds, restoring their saved positions and firing a "Run" trigger.
 * Buttons fade in after TimeShowButtons seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class RunAnimators : MonoBehaviour {

	public static RunAnimators Instance;
	public Animator[] Animators;
	public float Delay =0.01f;
	private int mIndex;

    private bool mIsShowButtons = false;
    public float TimeShowButtons = 2f;
    public float SpeedShowButtons = 0.01f;
    public CanvasGroup GroupButtons;
    public CanvasGroup BorderGameplay;
    public CanvasGroup ShadowGameplay;
	private List<Vector3> mPositionsPuxers;
	private ResetPos[] PositionsPuxersPlayAndCrown;
	void Awake()
	{
		Instance = this;
		mPositionsPuxers = new List<Vector3>();
		foreach(var anim in Animators)
		{
			// Start positions are captured once in Awake, so Run can return each object to where
			// it began.
			mPositionsPuxers.Add(anim.transform.position);
		}
		// FindObjectsOfType returns only active objects by default, so ResetPos components
		// inactive at Awake are never released by Restart.
		PositionsPuxersPlayAndCrown = FindObjectsOfType<ResetPos>();
	}
	public void OffAnimators()
	{
		for(int i =0; i< Animators.Length; i ++)
		{
			Animators[i].enabled =false;
		}	
	}
	public void Restart()
	{
		foreach(var anim in Animators)
		{
			if (anim.gameObject.name != "Pux_Play")
			{
				anim.gameObject.SetActive(false);
				anim.enabled = true;
				anim.GetComponent<RectTransform>().localScale =  Vector3.zero;
			}
		}
		for(int i =0 ; i< PositionsPuxersPlayAndCrown.Length; i++)
		{
			PositionsPuxersPlayAndCrown[i].OffResetPos();
		}
		mIndex = 0;
		Invoke("Run", 0);
        mIsShowButtons = false;
        GroupButtons.alpha = 0;
        Invoke("ShowButtons", TimeShowButtons);
	}

    public void HideBorders()
    {
        BorderGameplay.alpha = 0;
        ShadowGameplay.alpha = 0;
        // The borders stay hidden for one second.
        Invoke("ShowBorders", 1f);
    }

    void ShowBorders()
    {
        BorderGameplay.alpha = 1;
        ShadowGameplay.alpha = 1;
    }

    void OnEnable()
    {
        Restart();
    }

    void ShowButtons()
    {
        mIsShowButtons = true;
    }

	void FixedUpdate()
	{
		if (mIsShowButtons)
		{
			// With SpeedShowButtons 0.01 at 50 fixed steps per second, the fade takes about two
			// seconds.
			GroupButtons.alpha += SpeedShowButtons;
			if (GroupButtons.alpha >= 1)
			{
				GroupButtons.alpha = 1;
				mIsShowButtons = false;
			}
		}
	}
	void Run()
	{
		if (mIndex>= Animators.Length){return;};
        // "Pux_Play" is never hidden or revealed, but it still takes up one Delay slot in the
        // sequence.
        if (Animators[mIndex].gameObject.name != "Pux_Play")
        {
            Animators[mIndex].gameObject.SetActive(true);
            Animators[mIndex].transform.position = mPositionsPuxers[mIndex];
            // Firing the trigger only when the controller declares it avoids Unity's
            // missing-parameter warning.
            if (Animators[mIndex].parameters.Where(f => f.name == "Run").Any())
            {
                Animators[mIndex].SetTrigger("Run");
            }
        }
		mIndex ++;
		// The chain of invokes stops once mIndex reaches Animators.Length, so the whole reveal
		// takes about Length × Delay seconds.
		Invoke("Run", Delay);
	}
}
