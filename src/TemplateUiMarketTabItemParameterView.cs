/*
 * Base for the price and dependency views. During setup it reads the parameter template named by
 * "parameter" and the raw text of "value", logging an error when either is missing. ParameterId is
 * left for the owning market item to assign.
 */
using App42.Integration.Unity;
using UnityEngine;
using UnityEngine.UI;
using System;
using App42.Integration;
using Alvonor.Core;

/// <summary>
/// base template for parameter
/// </summary>
public class TemplateUiMarketTabItemParameterView : TemplateBase
{
	protected TemplateUtParameter paramter;
	protected string parameterId;
	protected string val;
	protected Text mText;
	
	public TemplateUtParameter Parameter
	{
		get
		{
			return paramter;
		}
	}
	
	public string ParameterId
	{
		get
		{
			return parameterId;
		}
		set
		{
			parameterId = value;
		}
	}
	
	public string Value
	{
		get
		{
			return val;
		}
		set
		{
			val = value;
		}
	}

    public override void OnSetup(UTXmlParser.Tag tag)
    {
		UTXmlParser.Attribute paramAttr = base.Tag.FindAttribute("parameter");
		if (paramAttr!=null)
		{
			this.paramter= TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(paramAttr.Value);	
		}
		else
		{
			XLog.OutError("Not set parameter  " + this.name );
		}
		
		UTXmlParser.Attribute valAttr = base.Tag.FindAttribute("value");
		if (valAttr!=null)
		{
			this.val = valAttr.Value;	
		}
		else
		{
			XLog.OutError("Not set value for parameter " + this.name );
		}

		// When "bind" is present, the value is written once into the Text component on the same
		// object. Setting Value later does not update that text.
		UTXmlParser.Attribute bind = base.Tag.FindAttribute("bind");
		if (bind!=null)
		{
			mText= GetComponent<Text>();
			mText.text = this.Value.ToString();
		}
    }
}
