/*
 * Expression command that takes no arguments and asks the scene's TemplateAdvertiserInitialize to
 * show its offers ad; passing any argument only logs an error.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class ExpressionCommandAdvertizerShowOffers : ExpressionCommand
{
	private TemplateAdvertiserInitialize mAdvertiserInitialize;

	//--------------------------------------------------------------------------	
	protected override void OnExecute(IEnumerable<IParameter> input, IParameter result)
	{
		int count = input.Count();
		if (count == 0)
			AdvertizerShowOffers();
		else
			Debug.LogError(string.Format("ExpressionCommandAdvertizerShowOffers '{0}' has incorrect parameters", name));
	}

	public void AdvertizerShowOffers()
	{
		// Looked up on first use and cached. A missing template logs an error on each call instead
		// of throwing.
		if (mAdvertiserInitialize == null)
			mAdvertiserInitialize = TemplateRoot.Instance.FindTemplate<TemplateAdvertiserInitialize>();

		if (mAdvertiserInitialize != null)
		{
			mAdvertiserInitialize.ShowOffers();
		}
		else
			Debug.LogErrorFormat("ExpressionCommandAdvertizerShowOffers - please define 'TemplateAdvertiserInitialize' in Templates Configuration file");
	}
}
