/*
 * Expression command that takes no arguments and asks the scene's TemplateAdvertiserInitialize to
 * show its banner ad; any other argument count only logs an error.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ExpressionCommandAdvertizerShowBanner : ExpressionCommand
{
	private TemplateAdvertiserInitialize mAdvertiserInitialize;

	//--------------------------------------------------------------------------	
	protected override void OnExecute(IEnumerable<IParameter> input, IParameter result)
	{
		int count = input.Count();
		if (count == 0)
			AdvertizerShowBanner();
		else
			Debug.LogErrorFormat("ExpressionCommandAdvertizerShowBanner - '{0}' has incorrect parameters", name);
	}

	public void AdvertizerShowBanner()
	{
		// The template is looked up once and cached. If none exists, every call logs the error
		// again.
		if (mAdvertiserInitialize == null)
			mAdvertiserInitialize = TemplateRoot.Instance.FindTemplate<TemplateAdvertiserInitialize>();

		if (mAdvertiserInitialize != null)
		{
			mAdvertiserInitialize.ShowBanner();
		}
		else
			Debug.LogErrorFormat("ExpressionCommandAdvertizerShowBanner - please define 'TemplateAdvertiserInitialize' in Templates Configuration file");
	}

}
