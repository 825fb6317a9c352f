using UnityEngine;

/// <summary>
/// The shake reward: a nudge of the board, with the camera shaking as it starts. The objects in
/// shakes move with the camera when MainCameraController shakes.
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
        // A nudge refused while a nudge or shuffle runs shakes nothing.
        bool busy = NudgeController.Instance.IsNudge || ShuffleController.Instance.IsShuffle;
        NudgeController.Instance.PlayNudge();
        if (!busy)
        {
            MainCameraController.Instance.Shake();
        }
    }
}
