/*
 * A scores menu that counts its displayed values up from zero to their targets each time it is
 * shown. On start, each child parameter template is paired with the same-named parameter found up
 * the hierarchy, and only pairs whose shared value converts to float are kept. OnShow zeroes the
 * displayed values and restarts an XAnimator whose spline OnSetup built. While the animator plays,
 * Update scales each target by its output; once it stops, Update writes the exact target.
 */
namespace Alvonor.Templates
{
    using Alvonor.Core;
    using UnityEngine;
    using System;
    using System.Collections.Generic;

    [XType("Ui.Scores")]
    public class XTemplateUiScores : XTemplateUiMenu
    {
        private List<KeyValuePair<XTemplateUtParameter, XTemplateUtParameter>> mParameters = new List<KeyValuePair<XTemplateUtParameter, XTemplateUtParameter>>();
        private XAnimator mAnimator = new XAnimator();


        public override void OnSetup(XParserXml.Tag tag)
        {
            Debug.Log("[TEMPLATE] XTemplateUiScores.OnSetup(...) ");

            var interpolation = tag.FindAttribute("interpolation");

            if (interpolation != null)
            {
                // The spline runs from (0, 0) to (interpolation, 1), so the attribute sets the
                // input at which the curve reaches 1; without the attribute that point is 1.
                var i = new XInterpolatorSpline();
                i.Add(0, 0);
                i.Add(interpolation.Value.CastConvertTo<float>(), 1);
                mAnimator.Interpolator = i;
            }
            else
            {
                XIInterpolator i = new XInterpolatorSpline();
                i.Add(0, 0);
                i.Add(1, 1);
                mAnimator.Interpolator = i;
            }

                        
        }
    
        public override void OnStart()
        {
            var local = GetChildrenTemplates<XTemplateUtParameter>();

            foreach (var param in local)
            {
                // Pairs are matched by the child's GameObject name.
                var general = Parent.FindTemplate<XTemplateUtParameter>(param.name, XFindTemplateDirection.Up);

                if (general.ValueCanConvertTo<float>())
                {
                    // Reset zeroes the displayed value before the pair is stored, so nothing shows
                    // a stale value before OnShow runs.
                    mParameters.Add(Reset(new KeyValuePair<XTemplateUtParameter, XTemplateUtParameter>(general, param)));
                }
            }
        }

        public override void OnShow()
        {
            mParameters.ForEach(p => Reset(p));
            mAnimator.IsEnabled = true;
            mAnimator.Restart();
        }

        void Update()
        {
            // Once the animator has stopped, the early return keeps the final values from being
            // overwritten on later frames.
            if (!mAnimator.IsPlaing)
            {
                return;
            }

            mAnimator.Update(Time.deltaTime);

            if (mAnimator.IsPlaing)
            {
                foreach (var p in mParameters)
                {
                    if (p.Key.ValueCanConvertTo<float>())
                    {
                        // For example, a target of 250 with Animate returning 0.4 displays 100.
                        p.Value.Value = mAnimator.Animate() * p.Key.ValueConvertTo<float>();    
                    }
                }
            }
            else
            {
                // The frame on which the animation ends writes each exact target, so the display
                // does not stop short of it.
                foreach (var p in mParameters)
                {
                    if (p.Key.ValueCanConvertTo<float>())
                    {
                        p.Value.Value = p.Key.ValueConvertTo<float>();
                    }
                }
            }         
        }

        private KeyValuePair<XTemplateUtParameter, XTemplateUtParameter> Reset(KeyValuePair<XTemplateUtParameter, XTemplateUtParameter> parameters)
        {
            if (parameters.Value.ValueCanConvertTo<float>())
            {
                parameters.Value.Value = 0f;
            }

            // The same pair comes back so that Reset can be used inline in Add; the pair holds
            // template references, so zeroing through it changes the template itself.
            return parameters;
        }
    }
}
