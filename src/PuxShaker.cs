/*
 * Shakes a puck's sprite in local space. PlayShake sets the ±force range, enables the shake and
 * passes StopShake to InvokeTimer with the duration. While the shake is enabled, FixedUpdate moves
 * the sprite to a new random offset every TimeSpeedShake seconds, and StopShake re-centres it.
 */
using UnityEngine;

public class PuxShaker : MonoBehaviour 
{
    public Animator Anim;
    public SpriteRenderer Sprite;
    public bool IsNudge = false;

    private float Timer;
    private float TimeSpeedShake = 0.02f;
    private float OffsetFrom = -0.2f;
    private float OffsetTo = 0.2f;

    private void PuxShake()
    {
        if (IsNudge == false)
            return;

        if (Time.time > Timer)
        {
            float Axis_X = Random.Range(OffsetFrom, OffsetTo);
            float Axis_Y = Random.Range(OffsetFrom, OffsetTo);

            // Offsets are absolute rather than accumulated, so the sprite never drifts beyond
            // ±force.
            Sprite.transform.localPosition = new Vector3(Axis_X, Axis_Y, 0.0f);

            Timer = Time.time + TimeSpeedShake;
        }
    }

    public void PlayAnimationNudge()
    {
        Anim.SetTrigger("Nudge");
    }

    public void PlayShake(float time, float force)
    {
        OffsetFrom = - force;
        OffsetTo = force;
        IsNudge = true;
        OtherPauseController.Instance.InvokeTimer(gameObject, StopShake, time);
    }

    public void StopShake()
    {
        IsNudge = false;
        Sprite.transform.localPosition = Vector3.zero;
    }

    void FixedUpdate()
    {
        PuxShake();
    }

}
