/*
 * Pulses the border and shadow transforms taken from BorderShakerObject, stepping once per
 * TimeSpeed seconds from FixedUpdate. StartChangeScale arms a shrink phase that ends when the
 * border's x scale drops below SizeMixScale; at that point it calls Nudge.RunNudge once and hands
 * OffPress to InvokeTimer. Only OffPress switches to the growth phase, which runs three times
 * faster. Once the scale passes 1, both transforms are reset to Vector3.one and the pulse is
 * disarmed.
 */
using UnityEngine;

public class BorderScaler : MonoBehaviour 
{
    public BorderShaker BorderShakerObject;
    public NudgeController Nudge;
    public float TimeSpeed = 0.02f;
    public float ValueSpeed = 0.005f;
    public float SizeMixScale = 0.8f;
    public float DelayTimePress = 1.0f;
    
    public bool IsScale;
    public bool IsPress;

    private Transform[] Borders;
    private float Timer;
    private bool UpOrDown = false;
    /// <summary>
    /// Lets the press branch fire once per pulse, so later shrink ticks return early until OffPress
    /// runs.
    /// </summary>
    private bool mIsRunInvoke = false;
    private float ValueScale;

    void Start()
    {
        Borders = new Transform[2] { BorderShakerObject.BorderImage.transform, BorderShakerObject.ShadowImage.transform };
    }

    public void StartChangeScale()
    {
        IsScale = true;
        ValueScale = 0.0f;
        mIsRunInvoke = true;
        IsPress = false;
    }

    void FixedUpdate()
    {
        ChangeScalerBehaviour();
    }

    private void OffPress()
    {
        UpOrDown = true;
        IsPress = false;
    }

    private void ChangeScalerBehaviour()
    {
         if (IsScale == false)
            return;
        
        if (UpOrDown == false)
        {
            if (Time.time > Timer)
            {
                if (mIsRunInvoke == false)
                    return;
            
                // ChangeScale runs before the decrement, so with ValueSpeed 0.005 the applied
                // scale goes 1.0, 0.995 and so on. A scale of about 0.795 triggers the press on
                // roughly the 43rd tick.
                if (Borders[0].transform.localScale.x < SizeMixScale)
                {
                    OtherPauseController.Instance.InvokeTimer(gameObject, OffPress, DelayTimePress);
                    IsPress = true;
                    Nudge.RunNudge();
                    mIsRunInvoke = false;
                }
                else
                {
                    ChangeScale();
                    ValueScale -= ValueSpeed;
                    Timer = Time.time + TimeSpeed;
                }
            }
        }
        else
        {
            if (Time.time > Timer)
            {
                // Growth adds 0.015 per tick from near -0.21, so about 15 ticks pass before the
                // snap to Vector3.one.
                if (Borders[0].transform.localScale.x > 1.0f)
                {
                    UpOrDown = false;
                    IsScale = false;
                    for (int i = 0; i < Borders.Length; i++)
                    {
                        Borders[i].transform.localScale = Vector3.one;
                    }
                }
                else
                {
                    ChangeScale();
                    ValueScale += ValueSpeed * 3;
                    Timer = Time.time + TimeSpeed;
                }
            }
        }
    }

    private void ChangeScale()
    {
        for (int i = 0; i < Borders.Length; i++)
        {
            Borders[i].transform.localScale = new Vector3(1.0f + ValueScale, 1.0f + ValueScale, 1.0f);
        }
    }
}
