/*
 * Holds the game clock and the pause state. FixedUpdate advances time in mTime steps only while
 * Pause is false, so the clock stops during a pause. SetPause records the gameplay hierarchy's
 * enabled animators and 2D rigid bodies when pausing. It restores them from those records when
 * resuming, so a pause has to come before a resume.
 */
using UnityEngine;

public class Timer : MimelixMonoBehaviour
{

    public static Timer Instance;

    public bool Pause;
    public float time;
	public GameObject Gameplay;
    Rigidbody2D[] mRigidbodys;
    Vector3[] mVelocities;
    bool[] mKinematic;
    Animator[] AnimComponents, ActiveAnimComponents;
    float mTime = 0.033f;
    float mTimer;

    public void SetPause(bool state)
    {
        // Repeating the current state returns early, so the records taken at pause are not
        // overwritten.
        if (Pause == state)
        {
            return;
        }

        Pause = state;
        if (state)
        {
            PuckController.Instance.SetPause();
            AnimComponents = Gameplay.GetComponentsInChildren<Animator>();

            mRigidbodys = Gameplay.GetComponentsInChildren<Rigidbody2D>();
            mVelocities = new Vector3[mRigidbodys.Length];
            mKinematic = new bool[mRigidbodys.Length];

            // Only animators enabled at pause time are recorded, so ones that were already off
            // stay off after resume.
            int countAnim = 0;

            for (int j = 0; j < AnimComponents.Length; j++)
            {
                if (AnimComponents[j].enabled == true)
                {
                    countAnim++;
                }
            }

            ActiveAnimComponents = new Animator[countAnim];

            int f = 0;

            for (int j = 0; j < AnimComponents.Length; j++)
            {
                if (AnimComponents[j].enabled == true)
                {
                    ActiveAnimComponents[f] = AnimComponents[j];
                    f++;
                }
            }
        }

        for (int j = 0; j < ActiveAnimComponents.Length; j++)
        {
            // An animator whose enabled flag equals state is toggled, off when pausing and on when
            // resuming; otherwise its speed is set back to 1.
            if (ActiveAnimComponents[j].enabled == state)
            {
                ActiveAnimComponents[j].enabled = !state;
            }
            else
            {
                ActiveAnimComponents[j].speed = 1;
            }
        }

        for (int j = 0; j < mRigidbodys.Length; j++)
        {
            if (state == true)
            {
                // Velocity and the kinematic flag are saved before setting isKinematic so they can
                // be put back on resume.
                mVelocities[j] = mRigidbodys[j].velocity;
                mKinematic[j] = mRigidbodys[j].isKinematic;
            }
            else
            {
                mRigidbodys[j].velocity = mVelocities[j];
            }
            // Only bodies that were not kinematic at pause are switched: they are made kinematic
            // while paused and dynamic again on resume.
            if (mRigidbodys[j].isKinematic == !state && !mKinematic[j])
            {
                mRigidbodys[j].isKinematic = state;
            }
        }
    }

    void Awake()
    {
        Instance = this;
    }

    void FixedUpdate()
    {
        if (Pause == false)
        {
            if (Time.time > mTimer)
            {
                // Each tick adds exactly mTime, however late the FixedUpdate that runs it.
                mTimer = mTime + Time.time;
                time += mTime;
            }
        }
    }
}
