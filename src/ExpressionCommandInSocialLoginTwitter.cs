/*
 * Starts a Twitter login through the social template found at parse time. It accepts no inputs,
 * logging and doing nothing if any are given, and skips the call when no social template exists.
 */
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using static Expression;
using Alvonor.Core;

[Description("#login_twitter")]
public class ExpressionCommandInSocialLoginTwitter : ExpressionCommand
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
		if (input.Count() > 0)
		{
			XLog.OutError("ExpressionCommandInSocialLoginTwitter has to have zero parameters");
			return;
		}
		
		Login();
	}

	void Login ()
	{
		if (mTemplate != null)
		{
			mTemplate.LoginTwitter();
		}
	}
	#endregion
}
