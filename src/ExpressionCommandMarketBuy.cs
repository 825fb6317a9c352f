/*
 * Buys the item named by the single input through the market template. The template is looked up
 * on the first buy and kept for later calls, and any other input count is only logged.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using static Expression;
using Alvonor.Core;

[Description("#marketBuy")]
public class ExpressionCommandMarketBuy : ExpressionCommand
{
	TemplateMarket mMarket;
	#region implemented abstract members of ExpressionBase

	protected override void OnExecute (IEnumerable<IParameter> input, IParameter result)
	{
		switch(input.Count())
		{
		case 1:
			MarketBuy(input.First().ValueAsString);
			break;
		default:
			XLog.OutError(string.Format("ExpressionCommandMarketBuy '{0}' has incorrect parameters",name));
			break;
		}
	}
	#endregion

	public void MarketBuy (string name)
	{
		if(mMarket == null)
		{
			// The lookup runs at execution rather than parsing, so the template only has to exist
			// by the first buy.
			mMarket = TemplateRoot.Instance.FindTemplate<TemplateMarket>();
		}
		mMarket.Buy(name);
	}
}
