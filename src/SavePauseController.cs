using UnityEngine;

/// <summary>
/// Separate timer queue for saving, reachable through Instance.
/// </summary>
public class SavePauseController : PauseControll {

    public static SavePauseController Instance;

    void Awake()
    {
        Instance = this;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
