/*
 * An obstacle that counts puck hits down from CountOfCollision, a budget refilled on each
 * SetInitState. At zero it turns to Destroing, disables its collider, stops its body and fires the
 * Destroy trigger.
 */
using UnityEngine;
using System.Xml.Serialization;
using Xtension;

public class ZeroPuxGeneric : GenerateBase {
	public PuckState State;

	private int mCountOfCollision;
	public int CountOfCollision = 3;

	public override void SetInitState() {
		State = PuckState.Init;
		SelfCollider2D.enabled = true;
		mCountOfCollision = CountOfCollision;
	}

	public override void SetNormalState() {
		State = PuckState.Normal;
	}

	public void SetDestroyingState() {
		// This guard keeps repeat calls from firing the trigger again.
		if(State == PuckState.Destroing)
			return;

		State = PuckState.Destroing;
		SelfCollider2D.enabled = false;
		SelfRigidbody2D.velocity = new Vector2();

		Animator.SetTrigger("Destroy");
	}

	public void Diactivate() {
		SetActive(false);
	}

	private void AppearenceSound() {
	}

	void OnCollisionEnter2D(Collision2D other) {
		PuckGeneric _puck = other.gameObject.GetComponent<PuckGeneric>();
		if(_puck != null) {  		
			mCountOfCollision --;
			// With the default of 3, the third puck hit reaches zero.
			if(mCountOfCollision <= 0) {
				SetDestroyingState();
			}
			return;
		}
	}
}
