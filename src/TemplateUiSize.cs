/*
 * Accepts setup from a tag but only logs a start message; its width, height and state fields are
 * not set here.
 */
using App42.Integration.Unity;
using UnityEngine;
using UnityEngine.UI;
using Alvonor.Core;

public class TemplateUiSize : TemplateBase
{
	
	private int mWidth;
	
	private int mHeight;

	private bool mIsEnabled;

	private bool mIsStarted;

	public override void OnSetup(UTXmlParser.Tag tag)
	{
		XLog.Out("IT IS START OF TemplateSize __________");



	}
	 
}
