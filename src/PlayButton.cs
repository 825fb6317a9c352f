/*
 * Caches its Animator on Awake so OffAnimator can switch it off.
 */
using UnityEngine;

public class PlayButton : MonoBehaviour {

	private Animator mAnim;
	void Awake()
	{
		mAnim = GetComponent<Animator>();
	}
	public void OffAnimator()
	{
		mAnim.enabled = false;
	}
}
