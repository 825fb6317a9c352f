/*
 * Wraps a RawImage so other templates can set its texture. If a Button sits on the same object,
 * its clicks are turned into the OnClick action, but only while this component is enabled.
 */
using App42.Integration.Unity;
using UnityEngine;
using UnityEngine.UI;
using System;
using Alvonor.Core;
using UnityEngine.Events;

public class TemplateUiRawImage : TemplateBase
{
	private RawImage mRawImage;

	private Button mButton;

	private bool isButton;

	/// <summary>
	/// Starts as a no-op, so invoking it is fine before any subscriber is added.
	/// </summary>
	public Action  OnClick = new Action(()=>{ return; });

	public override void OnSetup(UTXmlParser.Tag tag)
	{ 
        base.OnSetup(tag);

		this.mRawImage= this.GetComponent<RawImage>();
		
		if (this.mRawImage!=null)
		{
		}
		else
		{
			XLog.OutError("TemplateUiRawImage doesn't have component raw image " + this.name);
		}


		this.mButton = GetComponent<UnityEngine.UI.Button>();

		if (this.mButton!=null)
		{
			isButton = true;
			mButton.onClick.AddListener(OnPress);
		}

	}

	public void SetTexture2D(Texture2D tex2D)
	{ 
			if (this.mRawImage!=null)
			{
			this.mRawImage.texture =tex2D;
		}
	}

	private void OnPress()
	{
		if (this.enabled){
			OnClick();
		}
	}
}
