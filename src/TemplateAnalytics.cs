using UnityEngine;
using Alvonor.Core;

/// <summary>
/// Analytics.
/// </summary>
public class TemplateAnalytics : TemplateBase
{
	#region Variables
	/// <summary>
	/// Set in OnSetup, so Instance stays null until the template has been set up; a later setup
	/// replaces it.
	/// </summary>
	private static TemplateAnalytics mInstance=null;
	#endregion Variables
	
	#region TemplateBase
	/// <summary>
	/// Event called when setting up template.
	/// </summary>
	/// <param name="tag">Tag.</param>
	public override void OnSetup(UTXmlParser.Tag tag)
	{
		XLog.Out("IT IS START OF TemplateAnalytics __________");

		mInstance=this;

		var account=tag.FindAttribute("account");
	}
	#endregion TemplateBase
	
	#region Properties
	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static TemplateAnalytics Instance
	{
		get
		{
			return mInstance;
		}
	}
	#endregion Properties
	
	#region Methods
	/// <summary>
	/// Log the specified category, action and value.
	/// </summary>
	/// <param name="category">Category.</param>
	/// <param name="action">Action.</param>
	/// <param name="value">Value.</param>
	public void Log(string category, string action, int value=0)
	{
	}
	#endregion Methods
}
