using UnityEngine;
using Alvonor.Core;

/// <summary>
/// Template animation.
/// </summary>
public class TemplateAnimation : TemplateBase
{
	#region Unity Engine
	// Use this for initialization
	void Start ()
	{
		// Only logs when started; this template has no setup step of its own.
		XLog.Out("IT IS START OF TemplateAnimation __________");
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	#endregion Unity Engine
}
