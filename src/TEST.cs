/*
 * Draws two debug buttons along the bottom edge that start a shuffle and a nudge.
 */
using UnityEngine;

public class TEST : MonoBehaviour 
{
    public float HeightButton = 100F;
    public float WidthButton = 60F;
    public float Y_offset = 100.0f;
    
    void OnGUI()
    {
        // Each button is centred at one third or two thirds of the screen width by subtracting
        // half its width.
        if (GUI.Button(new Rect(Screen.width / 3 - WidthButton / 2, Screen.height - Y_offset, WidthButton, HeightButton), "Shuffle"))
        {
            ShuffleController.Instance.ShufflePux();
        }

        if (GUI.Button(new Rect(Screen.width / 1.5f - WidthButton / 2, Screen.height - Y_offset, WidthButton, HeightButton), "Nudge"))
        {
            NudgeController.Instance.PlayNudge();
        }
    }
}
