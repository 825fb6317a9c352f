/*
 * Runs the start-notification check for one id. The notification template is looked up at parse
 * time, and each execution passes the single input value, as text, to it.
 */
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using static Expression;
using Alvonor.Core;
using UnityEngine;

[Description("#checkStartNotification")]
public class ExpressionCommandInNotificationCheckStart : ExpressionCommand
{
	TemplateInNotification notification;
	#region implemented abstract members of ExpressionBase

	protected override void OnParse (Interpreter interpreter)
	{
		base.OnParse (interpreter);
		notification = TemplateRoot.Instance.FindTemplate<TemplateInNotification>();
	}

	protected override void OnExecute (IEnumerable<IParameter> input, IParameter result)
	{
		// Any input count other than one is logged with the expression name and nothing is
		// checked.
		if(input.Count() != 1)
		{
			Debug.LogError("Wrong parameters count :" + name);
			return;
		}

		CheckNotification(input.ElementAt(0).Value.ToString());
	}
	#endregion
	void CheckNotification (string id)
	{
		notification.CheckStartNotification(id);
	}
}
