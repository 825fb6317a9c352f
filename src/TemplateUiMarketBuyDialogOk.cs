/*
 * Button whose press runs the base behavior, then an assignable callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TemplateUiMarketBuyDialogOk : TemplateUiButton {

	/// <summary>
	/// Starts as an empty delegate, so an unassigned press adds nothing.
	/// </summary>
	public System.Action onPress = () => { };


	protected override void ActionOnPress() {
		base.ActionOnPress ();
		onPress();
	}
}
