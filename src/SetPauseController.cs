/*
 * On press, sets the timer's pause to the SetPause value.
 */
using UnityEngine;

public class SetPauseController : MimelixMonoBehaviour {
	
	
	public bool SetPause;
	
	private void OnPress(bool press){
		if(press){
			Timer.Instance.SetPause(SetPause);
		}
	}
}
