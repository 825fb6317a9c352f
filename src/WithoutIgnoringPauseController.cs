using UnityEngine;

/// <summary>
/// Separate timer queue, reachable through Instance.
/// </summary>
public class WithoutIgnoringPauseController : PauseControll {

    public static WithoutIgnoringPauseController Instance;

    void Awake()
    {
        Instance = this;
    }

	// Update is called once per frame
	void Update () {
	
	}
}
