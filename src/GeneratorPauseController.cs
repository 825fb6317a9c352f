using UnityEngine;

/// <summary>
/// Separate timer queue for the generator, reachable through Instance.
/// </summary>
public class GeneratorPauseController : PauseControll {

    public static GeneratorPauseController Instance;

    void Awake()
    {
        Instance = this;
    }

	// Update is called once per frame
	void Update () {
	
	}
}
