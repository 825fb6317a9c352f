using UnityEngine;

/// <summary>
/// Separate timer queue for pucks, reachable through Instance.
/// </summary>
public class PucksPauseController : PauseControll {

    public static PucksPauseController Instance;

    void Awake()
    {
        Instance = this;
    }

	// Update is called once per frame
	void Update () {
	
	}
}
