/*
 * Moves this object to the given puck's position on each physics step. While no puck is set, it
 * stays where it is.
 */
using UnityEngine;

public class TrailParticleController : MimelixMonoBehaviour {
	private GameObject puck;

	void Start () {
	
	}

	public void SetPuck(GameObject puck) {
		this.puck = puck;
	}
	
	void FixedUpdate () {
		if(puck != null) {
			SelfTransform.position = puck.transform.position;
		}
	}

	void OnEnable() {
	}

	void OnDisable() {
	}
}
