/*
 * On each collision it pushes the other rigid body away with an impulse along the contact normal.
 * After Restart, it switches off every 2D collider on this object once OffCollideTime has passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class Collide : MonoBehaviour
{

	List<string> mNamesCollidePuxers;

	public float Force = 25f;
	private float OffCollideTime =3f;
	Animator mAnim;
	void Awake()
	{
		mAnim = GetComponent<Animator>();
	}
	public void Restart()
	{
		mNamesCollidePuxers = new List<string>();
		// CancelInvoke drops any OffCollide still pending from an earlier Restart, so only the
		// newest three-second timer counts.
		CancelInvoke();
		Invoke("OffCollide", OffCollideTime);
	}

	void OnCollisionEnter2D(Collision2D coll)
	{

		Rigidbody2D body = coll.gameObject.GetComponent<Rigidbody2D>();
		if (body != null)
		{
			// The first contact's normal is negated and scaled by Force. A unit normal with Force
			// 25 gives a 25-unit impulse.
			body.AddForce(coll.contacts[0].normal * (-1 * Force), ForceMode2D.Impulse);
		}


	}

	public void OffAnimator()
	{
		mAnim.enabled = false;
	}

	/// <summary>
	/// OffCollideTime after Restart the bumper stops colliding.
	/// </summary>
	void OffCollide()
	{
		foreach (Collider2D c in GetComponents<Collider2D>())
		{
			c.enabled = false;
		}
	}
}
