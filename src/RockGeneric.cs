/*
 * A wall obstacle that is placed inside fixed bounds and given one of two rotations. It is limited
 * by how many walls the pool holds, waits one second before becoming Normal, and fires a Destroy
 * animation once enough puck hits are counted.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using Xtension;
using Alvonor.Core;
using Xtension.Localization;

public class RockGeneric : GenerateBase {
	public WallState State;
	public int CountOfCollisionForDestroy = 1;
	private int mCountOfCollisionForDestroy = 1;

	private int MaxCountOfWalls = 3;

	float maxXcount = 9f;
	float maxYcount = 6f;

	float puxVelocity = 2f;

	/// <summary>
	/// Clamps x to ±9 and y to ±6 and keeps z. For example, (12, -8, z) becomes (9, -6, z).
	/// </summary>
	public override void SetPosition(Vector3 position) {
		float x = position.x;
		float y = position.y;

		if(position.x > maxXcount) {
			x = maxXcount;
		} else if(position.x < -maxXcount) {
			x = -maxXcount;
		}

		if(position.y > maxYcount) {
			y = maxYcount;
		} else if(position.y < -maxYcount) {
			y = -maxYcount;
		}

		SelfTransform.position = new Vector3(x, y, position.z);

		// Range with int bounds excludes the upper one, so rnd is 0 or 1 and each of the two fixed
		// rotations has equal odds.
		int rnd = UnityEngine.Random.Range(0, 2);
		if(rnd == 0) {
			SelfTransform.rotation = new Quaternion(0f, 0f, 0.7f, 0.7f);
		} else {
			SelfTransform.rotation = new Quaternion(0f, 0f, 0f, 1f);
		}


		// A hook for subclasses, called after the position and rotation are set.
		SetNewPosition();
	}

	protected virtual void SetNewPosition() {
		
	}

	public override void SetInitState() {
		RockGeneric[] walls = PoolManagerPuck.Instance.gameObject.GetComponentsInChildren<RockGeneric>();
		// When three or more active RockGeneric sit under the pool object, this wall hides itself
		// and is not initialized.
		if(walls.Length >= MaxCountOfWalls) {
			SetActive(false);
			return;
		}

		State = WallState.Init;
		mCountOfCollisionForDestroy = CountOfCollisionForDestroy;
		// The hit budget is refilled here, so every reuse from the pool starts at
		// CountOfCollisionForDestroy.
		OtherPauseController.Instance.InvokeTimer(this.gameObject, SetToNormalState, 1f);
	}

	public override void SetNormalState() {
		State = WallState.Init;
		// Unity Invoke finds the method by its name string, so renaming SetToNormalState breaks
		// this call.
		Invoke("SetToNormalState", 1f);
	}

	protected virtual void SetToNormalState() {
		State = WallState.Normal;
	}

	public void SetDestroyingState() {
		State = WallState.Destroying;
		SetActive(false);
	}

	void OnCollisionEnter2D(Collision2D other) {
		// Hits are ignored during the one-second Init period.
		if(State != WallState.Normal) return;

		PuckGeneric _puck = other.gameObject.GetComponent<PuckGeneric>();
		if(_puck != null) {  		
			mCountOfCollisionForDestroy --;
			// With the default of 1, the first puck hit reaches 0. The state stays Normal, so
			// later hits fire the trigger again.
			if(mCountOfCollisionForDestroy <= 0) {
				Animator.SetTrigger("Destroy");
			}
			return;
		}
	}
}
