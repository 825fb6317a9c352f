using UnityEngine;

/// <summary>
/// Marks a window that keeps the game paused while it is open (GUIController.SetPauseOff).
/// </summary>
public class WindowPauseController : MimelixMonoBehaviour
{
}
