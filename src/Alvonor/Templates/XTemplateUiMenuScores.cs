/*
 * Animates score values when the menu is shown: each child parameter is paired with the same-named
 * ancestor parameter, set to 0, then grown toward the ancestor's value by an animator whose spline
 * runs from 0 to 1 over Time. When the animation ends, each child is set to the exact source
 * value.
 */
using System.Collections.Generic;
using UnityEngine;
using Alvonor.Core;

namespace Alvonor.Templates
{
	[XType("Ui.Menu.Scores")]
	public class XTemplateUiMenuScores : XTemplateUiMenu
	{
		private float mTime;

		/// <summary>
		/// Each pair holds the ancestor source as Key and the displayed child as Value.
		/// </summary>
		List<KeyValuePair<XTemplateUtParameter, XTemplateUtParameter>> mParameters = new List<KeyValuePair<XTemplateUtParameter, XTemplateUtParameter>>();
		/// <summary>
		/// Until Time is set, the default spline goes from 0 to 1 over one time unit.
		/// </summary>
		XAnimator mAnimator = new XAnimator() { Interpolator = new XInterpolatorSpline() { { 0, 0 }, { 1, 1 } } };

		[XProperty]
		public float Time {
			get { return mTime; }
			set { OnTimeSet(value); }
		}

		public override void OnStart()
		{
			IEnumerable<XTemplateUtParameter> parameters = this.GetChildrenTemplates<XTemplateUtParameter>();
			foreach(XTemplateUtParameter p in parameters)
			{
				XTemplateUtParameter parameter = Parent.FindTemplate<XTemplateUtParameter>(p.name, XFindTemplateDirection.Up);
				// Pairs whose source cannot convert to float are left out of the animation
				// entirely.
				if (XParameter.ValueCanConvertTo<float>(parameter))
				{
					mParameters.Add(Reset(new KeyValuePair<XTemplateUtParameter, XTemplateUtParameter> (parameter, p)));
				}
			}
		}

		public override void OnShow()
		{
			XCoroutine.Invoke(
				XCoroutine.Action(
					XCoroutine.Animate(
						XCoroutine.Action(
							XCoroutine.Create(), () =>
							{
								// The reset runs inside the coroutine, so each show starts the
								// children from 0 again.
								mParameters.ForEach((p) => Reset(p));
								mAnimator.IsEnabled = true;
							}),
						mAnimator, (animated) =>
						{
							foreach(KeyValuePair<XTemplateUtParameter, XTemplateUtParameter> p in mParameters)
							{
								if (XParameter.ValueCanConvertTo<float>(p.Key))
								{
									// With a source of 200 and an animated factor of 0.5, the
									// child shows 100.
									p.Value.Value = animated * XParameter.ValueConvertTo<float>(p.Key);
								}
							}
						}),
					() => 
					{
						foreach (KeyValuePair<XTemplateUtParameter, XTemplateUtParameter> p in mParameters)
						{
							if (XParameter.ValueCanConvertTo<float>(p.Key))
							{
								// Setting the exact value at the end removes any rounding left by
								// the last animation step.
								p.Value.Value = XParameter.ValueConvertTo<float>(p.Key);
							}
						}
					}
			));
		}

		private void OnTimeSet(float value)
		{
			mTime = value;

			XInterpolatorSpline interpolator = new XInterpolatorSpline();
			interpolator.Add(0, 0);
			// With Time 2, the factor is 0 at the start and reaches 1 after 2 time units.
			interpolator.Add(value, 1);
			mAnimator.Interpolator = interpolator;
		}

		private KeyValuePair<XTemplateUtParameter, XTemplateUtParameter> Reset(KeyValuePair<XTemplateUtParameter, XTemplateUtParameter> parameters)
		{
			// Children that cannot hold a float are left unchanged, and the same pair is returned
			// so the call can be nested inside Add.
			if (XParameter.ValueCanConvertTo<float>(parameters.Value))
			{
				parameters.Value.Value = 0.0f;
			}

			return parameters;
		}
	}
}
