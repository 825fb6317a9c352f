/*
 * Counts displayed scores up from zero. Each child parameter is paired with the parent's parameter
 * of the same name, and on every show the child values are reset and then animated towards the
 * parent values. Only float and integer pairs take part. The easing is a two-point spline from (0,
 * 0) to a point ending at 1, whose first coordinate comes from "interpolation" and defaults to 1.
 */
using App42.Integration.Unity;
using UnityEngine;
using System.Collections.Generic;
using Alvonor.Core;

/// <summary>
/// its template to show stataitc
/// </summary>
public class TemplateUiScores : TemplateUiMenu
{
	private List<KeyValuePair< TemplateUtParameter, TemplateUtParameter >> mParameters = new List<KeyValuePair< TemplateUtParameter, TemplateUtParameter >> ();

	private UTAnimator mAnimator = new UTAnimator();

	public override void OnSetup(UTXmlParser.Tag tag)
	{
		base.OnSetup(tag);

		XLog.Out("IT IS START OF TemplateUiScores __________");

		UTXmlParser.Attribute interpolationAttr = base.Tag.FindAttribute("interpolation");
		if (interpolationAttr != null)
		{
			UTSplineInterpolator splineInterpolator = new UTSplineInterpolator();
			splineInterpolator.Add(0f, 0f);
			splineInterpolator.Add(interpolationAttr.Value.AsFloat().Value, 1f);
			mAnimator.Interpolator = splineInterpolator;



		}
		else
		{
			UTIInterpolator splineInterpolator = new UTSplineInterpolator();
			splineInterpolator.Add(0f, 0f);
			splineInterpolator.Add(1f, 1f);
			mAnimator.Interpolator = splineInterpolator;
		}
	}


	public override void OnStart ()
	{
		IEnumerable<TemplateUtParameter> local = GetChildrenTemplate<TemplateUtParameter> ();
		 
		foreach (TemplateUtParameter param in local) {

			// Resolved through the parent by the child's name; the pair is stored as (general,
			// local).
			TemplateUtParameter general = Parent.ResolveTemplate<TemplateUtParameter>(param.name);

			if (general.IsFloat || general.IsInteger)
			{
				mParameters.Add(Reset (new KeyValuePair< TemplateUtParameter, TemplateUtParameter >(general,param) ) );
			}

		}

    }

	public override void OnShown()
	{
		mParameters.ForEach ( p=>	Reset(p) );

		mAnimator.IsEnabled = true;
		mAnimator.Restart();

	}
	 
	void Update ()
	{
		// Nothing is written while the animator is idle, so shown values stay as they are until
		// the next OnShown restarts it.
		if (!mAnimator.IsPlaing)
			return;

		mAnimator.Update(Time.deltaTime);

		if (mAnimator.IsPlaing)
		{



			foreach(KeyValuePair< TemplateUtParameter, TemplateUtParameter > p in mParameters)
			{
				if (p.Key.IsFloat)
				{
					p.Value.Value =  mAnimator.Animate()*p.Key.ValueAsFloat;
				}
				else
				if(p.Key.IsInteger)
				{
					// Integer targets are rounded up; for example, progress 0.5 of 7 shows 4.
					p.Value.Value = Mathf.Ceil(mAnimator.Animate()*p.Key.ValueAsInteger);
				} 
			}
		}
		else
		{

			// Once the animator stops, the exact parent values are copied, so the last frame lands
			// on the target.
			foreach(KeyValuePair< TemplateUtParameter, TemplateUtParameter > p in mParameters)
			{

				if (p.Key.IsFloat)
				{
					p.Value.Value =  p.Key.ValueAsFloat;
				}
				else
				if(p.Key.IsInteger)
				{
					p.Value.Value = p.Key.ValueAsInteger;
				} 
			}


		}

	}
	
	private KeyValuePair< TemplateUtParameter, TemplateUtParameter > Reset (KeyValuePair< TemplateUtParameter, TemplateUtParameter > parameters  )
	{
		if (parameters.Key.IsInteger)
		{
			parameters.Value.Value= 0;
		}
		else
		if (parameters.Value.IsInteger)
		{
			parameters.Value.Value=0.0f;
		}
		
		return parameters;
	}
}
