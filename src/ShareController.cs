/*
 * Component with empty Start and Update; it adds no behaviour.
 */
using UnityEngine;

public class ShareController : MimelixMonoBehaviour {

    void Start () {
    }
	
	void Update () {
	}
}
