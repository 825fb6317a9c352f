/*
 * Fires a TemplateUtNotifier found by name. With one parameter it calls Notify with no argument;
 * with two it passes the second parameter object on.
 */
using System;
using System.Linq;
using static Expression;
using Xtension;
using Alvonor.Core;

public class ExpressionCommandUtNotify : ExpressionCommand
{
    /// <summary>
    /// Shared by both overloads, so once either one resolves a notifier, later calls of either use
    /// it and ignore the name they are given.
    /// </summary>
    TemplateUtNotifier mCurrentNotifier;

    protected override void OnExecute(System.Collections.Generic.IEnumerable<IParameter> input, IParameter result)
    {
        switch (input.Count())
        {
            case 1:
                {
                    Notify(input.ElementAt(0).ValueAsString);
                }
                break;

            case 2:
                {
                    // The second parameter goes through as the IParameter itself rather than as
                    // its string value.
                    Notify(input.ElementAt(0).ValueAsString, input.ElementAt(1));
                }
                break;

            default:
                {
                    XLog.OutError(String.Format("ExpressionCommandUtNotify '{0}' has incorrect parameters", name));
                }
                break;
        }
    }

    public void Notify(string notifierName)
    {
        // The notifier is cached after the first lookup; while no notifier has that name, each
        // call searches again and logs an error.
        if (mCurrentNotifier == null)
        {
            mCurrentNotifier = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(notifierName);
        }

        if (mCurrentNotifier != null)
        {
            mCurrentNotifier.Notify();
        }
        else
        {
            XLog.OutError(String.Format("ExpressionCommandUtNotify '{0}' can't find notifier: {1}", name, notifierName));
        }
    }

    public void Notify(string notifierName, IParameter paramter)
    {
        if (mCurrentNotifier == null)
        {
            mCurrentNotifier = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(notifierName);
        }

        if (mCurrentNotifier != null)
        {
            // The lookup and the error text match the one-argument overload; only this call passes
            // the parameter along.
            mCurrentNotifier.Notify(paramter);
        }
        else
        {
            XLog.OutError(String.Format("ExpressionCommandUtNotify '{0}' can't find notifier: {1}", name, notifierName));
        }
    }
}
