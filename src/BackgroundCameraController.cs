/*
 * Picks one of two backgrounds by camera aspect. Above 1.5 (16:9 ≈ 1.78) WideBack shows; at 1.5 or
 * below (4:3 ≈ 1.33) ShortBack shows.
 */
using UnityEngine;

public class BackgroundCameraController : MonoBehaviour {

	public GameObject WideBack;
	public GameObject ShortBack;
	
	public void Start () {
		
	   var camera = GetComponent<Camera>(); 
		
		  if (camera.aspect > 1.5f)
		{
			WideBack.SetActive(true);
			ShortBack.SetActive(false);
		}
		else
		{
			ShortBack.SetActive(true);
			WideBack.SetActive(false);
		}
	}
}
