/*
 * Jitters the border and shadow images together around the world positions cached in Start.
 * StartBordersShake turns the jitter on and passes StopBorderNudgeAnimation to InvokeTimer with
 * the given duration. While it is on, FixedUpdate moves both images by one shared random X/Y
 * offset every TimeSpeedShakeBorder seconds, and the stop method restores the cached positions.
 */
using UnityEngine;

public class BorderShaker : MonoBehaviour 
{
    public bool IsNudge = false;

    public Transform BorderImage;
    public Transform ShadowImage;

    public float TimeSpeedShakeBorder = 0.02f;
    public float OffsetFrom = -0.5f;
    public float OffsetTo = 0.5f;

    private Vector3 PositionShadow;
    private Vector3 PositionBorder;
    private float Timer;

    public void StartBordersShake(float timeShake)
    {
        IsNudge = true;
        OtherPauseController.Instance.InvokeTimer(gameObject, StopBorderNudgeAnimation, timeShake);
    }

    void Start()
    {
        PositionShadow = ShadowImage.transform.position;
        PositionBorder = BorderImage.transform.position;
    }

    void FixedUpdate()
    {
        BordersShake();
    }

    private void BordersShake()
    {
        if (IsNudge == false)
            return;

        if (Time.time > Timer)
        {
            float Axis_X = Random.Range(OffsetFrom, OffsetTo);
            float Axis_Y = Random.Range(OffsetFrom, OffsetTo);

            // Both images get the same offset so the shadow stays aligned with the border, and z
            // is kept from the current position.
            ShadowImage.transform.position = new Vector3(PositionShadow.x + Axis_X,
                PositionShadow.y + Axis_Y,
                ShadowImage.transform.position.z);

            BorderImage.transform.position = new Vector3(PositionBorder.x + Axis_X,
                PositionBorder.y + Axis_Y,
                BorderImage.transform.position.z);

            Timer = Time.time + TimeSpeedShakeBorder;
        }
    }

    private void StopBorderNudgeAnimation()
    {
        IsNudge = false;
        ShadowImage.transform.position = PositionShadow;
        BorderImage.transform.position = PositionBorder;
    }
}
