using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using Alvonor.Core;

/// <summary>
/// Analytics.
/// </summary>
public class TemplateAnalyticsUnity : TemplateBase
{
	#region Variables
	private static TemplateAnalyticsUnity mInstance=null;
	#endregion Variables
	
	#region TemplateBase
	/// <summary>
	/// Event called when setting up template.
	/// </summary>
	/// <param name="tag">Tag.</param>
	public override void OnSetup(UTXmlParser.Tag tag)
	{
		XLog.Out("IT IS START OF TemplateAnalyticsUnity __________");

		// Instance stays null until this template is set up; the last one set up wins.
		mInstance=this;
	}
	#endregion TemplateBase
	
	#region Properties
	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static TemplateAnalyticsUnity Instance
	{
		get
		{
			return mInstance;
		}
	}
	#endregion Properties
	
	#region Methods
	/// <summary>
	/// Log the specified category and parameter.
	/// </summary>
	/// <param name="category">Category.</param>
	/// <param name="parameter">Parameter.</param>
	public void Log(string category, string parameter, object value)
	{
		// Each call sends one custom event that carries a single parameter and value.
		var analyticsResult=Analytics.CustomEvent(category, new Dictionary<string, object>
		{
			{ parameter, value }
		});
		
		// A result other than Ok is only logged; callers are not told and the event is not sent
		// again.
		if (analyticsResult!=AnalyticsResult.Ok)
		{
			XLog.OutError("TemplateAnalyticsUnity.Log - failed to log event: {0},{1},{2}", category, parameter, value);
		}
	}
	
	/// <summary>
	/// Buy the specified productId, price and currencyName.
	/// </summary>
	/// <param name="productId">Product identifier.</param>
	/// <param name="price">Price.</param>
	/// <param name="currencyName">Currency name.</param>
	public void Buy(string productId, decimal price, string currencyName)
	{
		// The price is sent in the units of the given currency name, with no conversion done here.
		var analyticsResult=Analytics.Transaction(productId, price, currencyName);
		
		if (analyticsResult!=AnalyticsResult.Ok)
		{
			XLog.OutError("TemplateAnalyticsUnity.Buy - failed to log buy event: {0},{1},{2}", productId, price, currencyName);
		}
	}
	#endregion Methods
}
