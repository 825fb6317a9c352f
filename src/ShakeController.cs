using UnityEngine;

/// <summary>
/// The shake reward: a nudge of the board. The objects in shakes move with the camera when
/// MainCameraController shakes.
/// </summary>
public class ShakeController : MimelixMonoBehaviour
{
    public static ShakeController Instance;
    public GameObject[] shakes = new GameObject[0];

    void Awake()
    {
        Instance = this;
    }

    public void Shake()
    {
        NudgeController.Instance.PlayNudge();
    }
}
