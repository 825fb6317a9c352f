/*
 * Saves both the leaderboard and the achievements templates when run with no inputs, looking each
 * up on first use and caching it. Any input makes it log an error instead.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using static Expression;
using Alvonor.Core;

[Description("#marketSave")]
public class ExpressionCommandMarketSave : ExpressionCommand
{
	TemplateMarketLeaderboard mLeaderboard;
	TemplateMarketAchievements mAchievements;
	#region implemented abstract members of ExpressionBase

	protected override void OnExecute (IEnumerable<IParameter> input, IParameter result)
	{
		switch(input.Count())
		{
		case 0:
			MarketSave();
			break;
		default:
			XLog.OutError(string.Format("ExpressionCommandMarketSave '{0}' has incorrect parameters",name));
			break;
		}
	}
	#endregion

	public void MarketSave ()
	{
		if(mLeaderboard == null)
		{
			mLeaderboard = TemplateRoot.Instance.FindTemplate<TemplateMarketLeaderboard>();
		}
		if(mAchievements == null)
		{
			mAchievements = TemplateRoot.Instance.FindTemplate<TemplateMarketAchievements>();
		}
		// On every call the leaderboard is saved before the achievements.
		mLeaderboard.Save();
		mAchievements.Save();
	}
}
