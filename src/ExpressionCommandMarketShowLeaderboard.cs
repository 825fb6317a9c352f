/*
 * Shows leaderboards through the leaderboard template, found on first use and cached. With no
 * inputs it calls ShowAll, with one input it shows the board with that id, and with more it logs
 * an error.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using static Expression;
using Alvonor.Core;

[Description("#marketShowLeaderboard")]
public class ExpressionCommandMarketShowLeaderboard : ExpressionCommand
{
	TemplateMarketLeaderboard mLeaderboard;
	#region implemented abstract members of ExpressionBase

	protected override void OnExecute (IEnumerable<IParameter> input, IParameter result)
	{
		switch(input.Count())
		{
		case 0:
			MarketShowLeaderboard();
			break;
		case 1:
			MarketShowLeaderboard(input.First().ValueAsString);
			break;
		default:
			XLog.OutError(string.Format("ExpressionCommandMarketShowLeaderboard '{0}' has incorrect parameters",name));
			break;
		}
	}
	#endregion

	public void MarketShowLeaderboard ()
	{
		if(mLeaderboard == null)
		{
			mLeaderboard = TemplateRoot.Instance.FindTemplate<TemplateMarketLeaderboard>();
		}
		mLeaderboard.ShowAll();
	}
	/// <summary>
	/// Same lazy lookup as the overload above; the id is passed through unchanged.
	/// </summary>
	public void MarketShowLeaderboard (string leaderboardid)
	{
		if(mLeaderboard == null)
		{
			mLeaderboard = TemplateRoot.Instance.FindTemplate<TemplateMarketLeaderboard>();
		}
		mLeaderboard.Show(leaderboardid);
	}
}
