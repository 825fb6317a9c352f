/*
 * Shares text through the share template found at parse time, choosing the text by the number of
 * inputs. None uses the template's own default, one passes the text unchanged, and two or three
 * replace PARAMETER0 and PARAMETER1 with integer inputs.
 */
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using static Expression;
using Alvonor.Core;

[Description("#share")]
public class ExpressionCommandInShare : ExpressionCommand
{
	TemplateInShare mInShare;
	
	#region implemented abstract members of ExpressionBase

	protected override void OnParse (Interpreter interpreter)
	{
		base.OnParse (interpreter);
		// A missing template is only logged, so the Share calls below depend on the config
		// providing one.
		mInShare = TemplateRoot.Instance.FindTemplate<TemplateInShare>();
		if (mInShare == null)
		{
			XLog.OutError("ExpressionCommandInShare  need to setup in config");
		}
	}

	protected override void OnExecute (IEnumerable<IParameter> input, IParameter result)
	{
		switch(input.Count())
		{
		case 0:
			Share();
			break;
		case 1:
			Share(input.ElementAt(0).ValueAsString);
			break;
		case 2:
			Share(input.ElementAt(0).ValueAsString, input.ElementAt(1).ValueAsInteger);
			break;
		case 3:
			Share(input.ElementAt(0).ValueAsString, input.ElementAt(1).ValueAsInteger, input.ElementAt(2).ValueAsInteger);
			break;
		case 4:
			// Four inputs are read as two strings and then two integers, unlike the three-input
			// case.
			Share(input.ElementAt(0).ValueAsString, input.ElementAt(1).ValueAsString, input.ElementAt(2).ValueAsInteger, input.ElementAt(3).ValueAsInteger);
			break;
		// Five or more inputs are logged and nothing is shared.
		default:
			XLog.OutError("ExpressionCommandInShare has to have 0 or 1 parameter");
			break;
		}
	}

	void Share ()
	{
		mInShare.AndroidShare();
	}

	void Share (string text)
	{
		mInShare.AndroidShare(text);
	}

	void Share (string text, int param)
	{
		// Every occurrence is replaced: for text "got PARAMETER0" and 12 the shared text is "got
		// 12".
		text = text.Replace("PARAMETER0", param.ToString());
		mInShare.AndroidShare(text);
	}

	void Share (string text, int param, int param2)
	{
		text = text.Replace("PARAMETER0", param.ToString());
		text = text.Replace("PARAMETER1", param2.ToString());
		mInShare.AndroidShare(text);
	}

	void Share (string hashtags, string text, int param, int param2)
	{
		text = text.Replace("PARAMETER0", param.ToString());
		text = text.Replace("PARAMETER1", param2.ToString());
		mInShare.AndroidShare("I scored "+ param + " in " + hashtags + ". Can you do better? " + text);
	}
	#endregion
}
