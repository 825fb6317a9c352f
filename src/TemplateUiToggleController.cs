/*
 * Turns a Button into an on/off switch backed by the parameter template named in "parameter",
 * showing one of two image templates for the state. OnSetup wires the click to Switch and resolves
 * the expressions and templates from attributes. OnStart and Switch both need that parameter and
 * both images, and each first rewrites a boolean or float parameter as integer 1 or 0 before its
 * integer branch. OnStart only syncs the images, while Switch flips the value between 1 and 0,
 * swaps the images and runs onpresson or onpressoff.
 */
using UnityEngine;
using UnityEngine.UI;
using Alvonor.Core;
using UTXmlParser;

[RequireComponent(typeof(Button))]
public class TemplateUiToggleController : TemplateBase
{

	private Button button;
	public TemplateUiImage enabledImage ;
	public TemplateUiImage disabledImage ;

	private IExpression expressionOn;
	private IExpression expressionOff;

	TemplateUtParameter disableParam;
	private Button button2;

	// Use this for initialization

	public override void OnSetup(Tag tag)
	{
		button = GetComponent<Button>();
		button.onClick.AddListener(Switch);

		var onPressOnAttribute = tag.FindAttribute("onpresson");
		if (onPressOnAttribute != null)
		{
			expressionOn = Expression.Create(this, onPressOnAttribute.Value);
		}

		var onPressOffAttribute = tag.FindAttribute("onpressoff");
		if (onPressOffAttribute != null)
		{
			expressionOff = Expression.Create(this, onPressOffAttribute.Value);
		}

		var parameterAttributeImageon = tag.FindAttribute("imageon");
		if (parameterAttributeImageon != null)
		{
			enabledImage = TemplateRoot.Instance.FindTemplate<TemplateUiImage>(parameterAttributeImageon.Value);
		}

		var parameterAttributeImageoff = tag.FindAttribute("imageoff");
	 	if (parameterAttributeImageoff != null) {
			disabledImage = TemplateRoot.Instance.FindTemplate<TemplateUiImage>(parameterAttributeImageoff.Value);
		}
		var parameterAttribute = tag.FindAttribute("parameter");
		if (parameterAttribute != null){
			disableParam = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(parameterAttribute.Value);				
		}
	}

	public override void OnStart()
	{
		// The pause parameter returns before any conversion or image change, so its images keep
		// whatever visibility they already had.
		if (disableParam.name == "Parameter.System.Pause") {
			return;
		}
		if (disableParam.IsBoolean) {
			if (disableParam.ValueAsBoolean) {
				disableParam.Value = 1;	
			} else {
				disableParam.Value = 0;
			}
		}
		if (disableParam.IsFloat) {
			// Only exactly 1f maps to 1; values such as 0.5f or 2f become 0, the off state.
			if (disableParam.ValueAsFloat == 1f) {
				disableParam.Value = 1;	
			} else {
				disableParam.Value = 0;
			}
		}

		if (disableParam.IsInteger) {
			// Any value other than 1, such as 0 or 2, shows the disabled image.
			if (disableParam.ValueAsInteger == 1) {
				disabledImage.Visible(false);
				enabledImage.Visible(true);
			} else {
				disabledImage.Visible(true);
				enabledImage.Visible(false);
			}

		}
	}

	void Switch()
	{
		if (disableParam.IsBoolean) {
			if (disableParam.ValueAsBoolean) {
				disableParam.Value = 1;	
			} else {
				disableParam.Value = 0;
			}
		}
		 if (disableParam.IsFloat) {
			if (disableParam.ValueAsFloat == 1f) {
				disableParam.Value = 1;	
			} else {
				disableParam.Value = 0;
			}
		}

		if (disableParam.IsInteger) {
			XLog.Out("Switch = "+disableParam.Value);
			// Example: a value of 1 becomes 0, shows the disabled image and runs onpressoff; any
			// other integer becomes 1 and runs onpresson.
			if (disableParam.ValueAsInteger == 1) {
				disableParam.Value = 0;
				disabledImage.Visible(true);
				enabledImage.Visible(false);
				// The off and on expressions are only set when their attributes are present.
				if (expressionOff != null) {
					expressionOff.Execute();
				}
			} else {
				disableParam.Value = 1;
				disabledImage.Visible(false);
				enabledImage.Visible(true);
				if (expressionOn != null) {
					expressionOn.Execute();
				}
			}
		}
	}
}
