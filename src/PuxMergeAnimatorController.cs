/*
 * Holds a target puck and a flag. Setting a target raises the flag, resetting clears both, and the
 * physics step returns early while Timer is paused.
 */
using UnityEngine;

public class PuxMergeAnimatorController : MimelixMonoBehaviour {
	public PuckGeneric DominatingPux;
	private bool MoveToDominatingPux = false;
	float Speed = 30f;

	public void SetDominatingPux(PuckGeneric pux) {
		DominatingPux = pux;
		MoveToDominatingPux = true;
	}

	public void ResetDominatingPux() {
		DominatingPux = null;
		MoveToDominatingPux = false;
	}

	void FixedUpdate () {
		if(Timer.Instance.Pause) return;

		if(MoveToDominatingPux) {

		}
	}
}
