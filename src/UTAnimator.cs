/*
 * Advances a local clock for an interpolator and samples it: Update adds elapsed time only while
 * both IsEnabled and IsPlaing are true, and Animate evaluates Interpolator at LocalTime. IsEnabled
 * starts false, so nothing moves until it is set, and Interpolator must be assigned before Update
 * or Animate.
 */
using UnityEngine;

#region Animators

public class UTAnimator
{
    #region PUBLIC PROPERTIES
    public UTIInterpolator Interpolator { get;  set; }
    public float LocalTime { get; private set; }
    public bool IsCycled { get; set; }
    #endregion

    #region CONSTRUCTORS
    public UTAnimator()
    {
        IsCycled = false;
    }

    public UTAnimator(bool cycled)
    {
        IsCycled = cycled;
    }

    public UTAnimator(UTIInterpolator interpolator)
    {
        Interpolator = interpolator;
        IsCycled = false;
    }

    public UTAnimator(UTIInterpolator interpolator, bool cycled)
    {
        Interpolator = interpolator;
        IsCycled = cycled;
    }
    #endregion

    #region PUBLIC INTERFACE

    public void Update(float deltaTime)
    {
        if (!IsEnabled) return;
        if (!IsPlaing) return;

        LocalTime += deltaTime;

        // Overshoot is dropped: with Length 1, time 0.9 plus 0.2 becomes 0, not 0.1, and a
        // non-cycled run stops back at time 0.
        if( LocalTime > Interpolator.Length )
        {
            if (IsCycled)
                Restart();
            else
                Stop();
        }
    }

    public void Play()
    {
        IsPlaing = true;
    }

    public void Pause()
    {
        IsPlaing = false;
    }

    public void Stop()
    {
        IsPlaing = false;
        LocalTime = 0;
    }

    public void Restart()
    {
        IsPlaing = true;
        LocalTime = 0;
    }

    public float Animate()
    {
        return Interpolator.Interpolatate(LocalTime);
    }

    public bool IsPlaing { get; private set; }
    public bool IsEnabled { get; set; }

    #endregion
}

#endregion
