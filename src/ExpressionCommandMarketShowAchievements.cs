/*
 * Calls Show on the achievements template, looked up on the first call and then reused. It takes
 * no inputs and logs an error otherwise.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using static Expression;
using Alvonor.Core;

[Description("#marketShowAchievements")]
public class ExpressionCommandMarketShowAchievements : ExpressionCommand
{
	TemplateMarketAchievements mAchievements;
	#region implemented abstract members of ExpressionBase

	protected override void OnExecute (IEnumerable<IParameter> input, IParameter result)
	{
		switch(input.Count())
		{
		case 0:
			MarketShowAchievements();
			break;
		default:
			XLog.OutError(string.Format("ExpressionCommandMarketShowAchievements '{0}' has incorrect parameters",name));
			break;
		}
	}
	#endregion

	public void MarketShowAchievements ()
	{
		if(mAchievements == null)
		{
			// The lookup happens at execution, so the template only needs to exist by the first
			// call.
			mAchievements = TemplateRoot.Instance.FindTemplate<TemplateMarketAchievements>();
		}
		mAchievements.Show();
	}
}
