/*
 * Turns on a particle trail tinted by the puck's score color. It then polls every half second
 * through PucksPauseController and hides the trail once the puck's speed drops below 0.3.
 */
using UnityEngine;

public class TrailController : MimelixMonoBehaviour {
	public GameObject Tail;
	private PuckGeneric puck;

	void Awake() {
		Tail.SetActive(false);
	}

	public void DisableTail() {
		Tail.SetActive(false);
	}

	public void SetTail(PuckGeneric puck) {
		this.puck = puck;
		Tail.SetActive(true);
		Tail.GetComponent<ParticleSystem>().startColor = PuckController.Instance.GetColorByScore(puck.Score);

		PucksPauseController.Instance.InvokeTimer(this.gameObject, Check, 0.5f);
	}

	void Check() {
		if((puck != null) && (puck.PuckVelocity < 0.3f)) {
			DisableTail();
			return;
		}

		// The timer reschedules itself until the speed test passes.
		PucksPauseController.Instance.InvokeTimer(this.gameObject, Check, 0.5f);
	}
}
