/*
 * Destroys its own GameObject TimeToLive seconds after Start, one second by default.
 */
using UnityEngine;

public class Destroyer : MimelixMonoBehaviour {
	public float TimeToLive =1f;
	void Start()
	{
		Destroy(gameObject, TimeToLive);
	}
}
