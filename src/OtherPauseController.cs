using UnityEngine;

/// <summary>
/// Timer queue for everything else, reachable through Instance.
/// </summary>
public class OtherPauseController : PauseControll {

    public static OtherPauseController Instance;

    void Awake()
    {
        Instance = this;
    }

	// Update is called once per frame
	void Update () {
	
	}
}
