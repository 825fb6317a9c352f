/*
 * Posts a message to Twitter through the social template found at parse time. One input is sent as
 * is, two inputs replace every "scorereplace" in the message with the second value, and other
 * counts are only logged.
 */
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using static Expression;
using Alvonor.Core;

[Description("#post_twitter")]
public class ExpressionCommandInSocialPostTwitter : ExpressionCommand
{
	#region implemented abstract members of ExpressionBase

	TemplateInSocial mTemplate;
	protected override void OnParse (Interpreter interpreter)
	{
		base.OnParse (interpreter);
		mTemplate = TemplateRoot.Instance.FindTemplate<TemplateInSocial>();
	}

	protected override void OnExecute (IEnumerable<IParameter> input, IParameter result)
	{
		switch(input.Count())
		{
		case 1:
			Post(input.ElementAt(0).ValueAsString);
			break;
		case 2:
			Alvonor.Core.XLog.Out("Param:" +input.ElementAt(1).Value);
			Post(input.ElementAt(0).ValueAsString, input.ElementAt(1).Value);
			break;
		default:
			XLog.OutError("ExpressionCommandInSocialPostTwitter has to have one parameter");
			break;
		}
	}

	void Post (string message)
	{
		if (mTemplate != null)
		{
			mTemplate.PostTwitter(message);
		}
	}

	void Post (string message, object score)
	{		
		Alvonor.Core.XLog.Out("param = " + score);
		if (mTemplate != null)
		{
		mTemplate.PostTwitter(message.Replace("scorereplace", score.ToString()));
		}
	}
	#endregion
}
