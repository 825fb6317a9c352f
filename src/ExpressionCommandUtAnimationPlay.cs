/*
 * Plays an animation resource on a template's game object. OnExecute picks an overload by
 * parameter count: one parameter plays on the owning template, and two name the template first and
 * the animation second. Both overloads share mCurrentTemplate, which is filled on first use and
 * then reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Expression;
using Xtension;
using Alvonor.Core;

public class ExpressionCommandUtAnimationPlay : ExpressionCommand
{
    /// <summary>
    /// Once set, later calls reuse this template and ignore the template name they are given, so
    /// one command instance keeps acting on the first template it resolved.
    /// </summary>
    TemplateBase mCurrentTemplate;

    protected override void OnExecute(IEnumerable<IParameter> input, IParameter result)
    {
        switch (input.Count())
        {
            case 1:
                {
                    PlayAnimation(input.ElementAt(0).ValueAsString);
                }
                break;

            case 2:
                {
                    PlayAnimation(input.ElementAt(0).ValueAsString, input.ElementAt(1).ValueAsString);
                }
                break;

            default:
                {
                    XLog.OutError(String.Format("ExpressionCommandUiAnimationPlay '{0}' has incorrect parameters.", name));
                }
                break;
        }
    }

    public void PlayAnimation(string animationName)
    {
        if (mCurrentTemplate == null)
        {
            mCurrentTemplate = Owner;
        }

        if (mCurrentTemplate != null)
        {
            // The animation is resolved by name through TemplateUtResource on every call; only the
            // target template is cached.
            mCurrentTemplate.gameObject.Play(TemplateUtResource.FindResource(animationName).AsAnimation);
        }
        else
        {
            XLog.OutError(String.Format("ExpressionCommandUiAnimationPlay '{0}' can't find parent template", name));
        }
    }

    public void PlayAnimation(string templateName, string animationName)
    {
        if (mCurrentTemplate == null)
        {
            mCurrentTemplate = TemplateRoot.Instance.FindTemplate<TemplateBase>(templateName);
        }

        if (mCurrentTemplate != null)
        {
            mCurrentTemplate.gameObject.Play(TemplateUtResource.FindResource(animationName).AsAnimation);
        }
        else
        {
            XLog.OutError(String.Format("ExpressionCommandUiAnimationPlay '{0}' can't find template: {1}", name, templateName));
        }
    }
}
