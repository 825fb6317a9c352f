/*
 * While the reset flag is on, Update copies resetTransform's world position onto this
 * RectTransform every frame, pinning it there. OnResetPos and OffResetPos toggle that pinning.
 */
using UnityEngine;

public class ResetPos : MonoBehaviour {

	private bool Reset =false;
	public Transform resetTransform;
	private RectTransform mTransform;
	private Animator mAnim;
	public void OffResetPos()
	{
		Reset =false;
	}
	void Awake()
	{
		mAnim = GetComponent<Animator>();
		if (mTransform == null)
		{
			mTransform = GetComponent<RectTransform>();
		}
		if (resetTransform == null)
		{
			// Without a reset target, Update would throw as soon as pinning is switched on.
			Debug.LogError("Set reset!!!! For:" + name);
		}
	}
	public void OnResetPos()
	{
		Reset =true;
	}
	void Update () {
		if (Reset)
		{
			// Runs every frame, so it overrides any animation moving the object until OffResetPos
			// is called.
			mTransform.position = resetTransform.position;
		}
	}

	public void OffAnimator()
	{
		mAnim.enabled = false;
	}
}
