using UnityEngine;

public class AccelerometerController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Values are in g per axis; lying flat face up reads about (0, 0, -1).
		Vector3 dir = Input.acceleration;

	}
}
