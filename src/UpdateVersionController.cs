/*
 * Shows the update dialog only while the game is paused. A path arriving during pause opens the
 * dialog after four seconds, and one arriving during play sets wasPlayed for a later call. The
 * path is also pushed into GUIWrapper's update path parameter. Awake and Instance keep one
 * instance alive across scenes.
 */
using UnityEngine;
using Alvonor.Core;

public class UpdateVersionController : MonoBehaviour {

	bool wasPlayed;

	public string PathForUpdate = string.Empty;

	private static UpdateVersionController instance;

	public void CallUpdateWindow (string path)
	{
		PathForUpdate = path;
		GUIWrapper.Instance.ParameterUpdatePath.Value = PathForUpdate;
		if (Timer.Instance.Pause) {
			Invoke ("ShowUpdateWindow", 4.0f);
		} else {
			wasPlayed = true;
		}
	}
    public void CallUpdateWindow()
    {
        // After 0.7 seconds, a path left pending from play time is shown if the game is paused at
        // that moment, and the flag is cleared either way.
        Invoke("CallUpdate",0.7f);
    }

	void ShowUpdateWindow ()
	{
		if (Timer.Instance.Pause) {
			GUIWrapper.Instance.CommandDialogUpdateShow.Execute ();
		} else {
			wasPlayed = true;
		}
	}

	void CallUpdate()
	{
		if (wasPlayed) {
			ShowUpdateWindow ();
			wasPlayed = false;
		}
	}
	public static UpdateVersionController Instance {
		get {
			if (instance == null) {
				// try to find the instance
				instance = FindObjectOfType<UpdateVersionController> ();

				// if we didn't find one, create one
				if (instance == null) {
					instance = new GameObject ().AddComponent<UpdateVersionController> ();
				}
			}
			return instance;
		}
	}

	void Awake ()
	{
		if (instance == null || instance == this) {
			instance = this;
			DontDestroyOnLoad (this);            
		} else if (this != instance) {
			Destroy (gameObject);
		}

	}
}
