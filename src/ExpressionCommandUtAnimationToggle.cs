/*
 * Plays an animation alternately forward and backward on a template's game object. As in the play
 * command, the parameter count picks the target: the owning template or a named one. The direction
 * for each key lives in a static dictionary, so every instance of this command that uses the same
 * key flips the same state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Expression;
using Xtension;
using Alvonor.Core;
using static Alvonor.Core.XGameObject;

public class ExpressionCommandUtAnimationToggle : ExpressionCommand
{
    TemplateBase mCurrentTemplate;
    /// <summary>
    /// Shared by all instances for the life of the process; the first toggle for a key stores
    /// Forward and each later one flips it, so calls go Forward, Backward, Forward.
    /// </summary>
    static Dictionary<string, PlayDirection> mPlayState = new Dictionary<string, PlayDirection>();

    protected override void OnExecute(IEnumerable<IParameter> input, IParameter result)
    {
        switch (input.Count())
        {
            case 1:
                {
                    ToggleAnimation(input.ElementAt(0).ValueAsString);
                }
                break;

            case 2:
                {
                    ToggleAnimation(input.ElementAt(0).ValueAsString, input.ElementAt(1).ValueAsString);
                }
                break;

            default:
                {
                    XLog.OutError(String.Format("ExpressionCommandUtAnimationToggle '{0}' has incorrect parameters.", name));
                }
                break;
        }
    }

    public void ToggleAnimation(string animationName)
    {
        if (mCurrentTemplate == null)
        {
            mCurrentTemplate = Owner;
        }

        if (mCurrentTemplate != null)
        {
            // Keyed by the found template's own name, so toggles through either overload under the
            // same name share one direction.
            if (!mPlayState.ContainsKey(mCurrentTemplate.name))
            {
                mPlayState[mCurrentTemplate.name] = PlayDirection.Forward;
            }
            else
            {
                mPlayState[mCurrentTemplate.name] = mPlayState[mCurrentTemplate.name] == PlayDirection.Backward ? PlayDirection.Forward : PlayDirection.Backward;
            }

            mCurrentTemplate.gameObject.Play(TemplateUtResource.FindResource(animationName).AsAnimation, mPlayState[mCurrentTemplate.name]);
        }
        else
        {
            XLog.OutError(String.Format("ExpressionCommandUtAnimationToggle '{0}' can't find parent template", name));
        }
    }

    public void ToggleAnimation(string templateName, string animationName)
    {
        if (mCurrentTemplate == null)
        {
            mCurrentTemplate = TemplateRoot.Instance.FindTemplate<TemplateBase>(templateName);
        }

        if (mCurrentTemplate != null)
        {

            // Keyed by the name argument, not the found template's name; since mCurrentTemplate is
            // cached, a later call with another name flips that name's entry but still plays on
            // the first template.
            if (!mPlayState.ContainsKey(templateName))
            {
                mPlayState[templateName] = PlayDirection.Forward;
            }
            else
            {
                mPlayState[templateName] = mPlayState[templateName] == PlayDirection.Backward ? PlayDirection.Forward : PlayDirection.Backward;
            }

            mCurrentTemplate.gameObject.Play(TemplateUtResource.FindResource(animationName).AsAnimation, mPlayState[templateName]);
        }
        else
        {
            XLog.OutError(String.Format("ExpressionCommandUtAnimationToggle '{0}' can't find template: {1}", name, templateName));
        }
    }
}
