/*
 * Posts a score to the leaderboard template, which is found on first use and cached. One input is
 * the score alone, two inputs are a board id followed by the score, and other counts are logged.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using static Expression;
using Alvonor.Core;

[Description("#marketScore")]
public class ExpressionCommandMarketScore : ExpressionCommand
{
	TemplateMarketLeaderboard mLeaderboard;
	#region implemented abstract members of ExpressionBase

	protected override void OnExecute (IEnumerable<IParameter> input, IParameter result)
	{
		switch(input.Count())
		{
		case 1:
			MarketScore(input.First().ValueAsInteger);
			break;
		case 2:
			// First and Last pick the two inputs; the integer value is passed where a long is
			// taken.
			MarketScore(input.First().ValueAsString, input.Last().ValueAsInteger);
			break;
		default:
			XLog.OutError(string.Format("ExpressionCommandMarketScore '{0}' has incorrect parameters",name));
			break;
		}
	}
	#endregion

	public void MarketScore (long score)
	{
		if(mLeaderboard == null)
		{
			mLeaderboard = TemplateRoot.Instance.FindTemplate<TemplateMarketLeaderboard>();
		}
		mLeaderboard.Post(score);
	}

	public void MarketScore (string leaderboardId, long score)
	{
		if(mLeaderboard == null)
		{
			mLeaderboard = TemplateRoot.Instance.FindTemplate<TemplateMarketLeaderboard>();
		}
		mLeaderboard.Post(leaderboardId, score);
	}
}
