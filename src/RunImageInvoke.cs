/*
 * Enables the assigned Image once, Time seconds after Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class RunImageInvoke : MonoBehaviour {
	public Image Image;
	public float Time = 1;
	
	void Start () {
		Invoke ("OnImage", Time);
	}
	
	void OnImage(){
		Image.enabled = true;
	}
}
