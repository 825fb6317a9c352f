using UnityEngine;

/// <summary>
/// Separate timer queue for edges, reachable through Instance.
/// </summary>
public class EdgePauseController : PauseControll {

    public static EdgePauseController Instance;

    void Awake()
    {
        Instance = this;
    }

	// Update is called once per frame
	void Update () {
	
	}
}
